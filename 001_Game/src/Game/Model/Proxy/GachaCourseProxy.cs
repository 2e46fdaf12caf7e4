/*
 * Wraps a gacha course record and previews the user's paid and free gem balances before and after
 * paying its cost. Current balances are read from the UserDataProxy singleton on every access.
 */
using Master.Entity;

namespace Game.Model.Proxy {
	public class GachaCourseProxy {
		GachaCourse _course;

		public GachaCourseProxy(GachaCourse course) {
			_course = course;
		}

		public GachaCourse model {
			get {
				return _course;
			}
		}

		public int beforePayedGem {
			get {
				return Engine.Common.Singleton<UserDataProxy>.instance.user.gem;
			}
		}

		public int beforeFreeGem {
			get {
				return Engine.Common.Singleton<UserDataProxy>.instance.user.free_gem;
			}
		}

		/// <summary>
		/// For an HC cost, free gems are spent first and paid gems cover the rest. Example: free
		/// 30, paid 100, cost 50 leaves remainFreeGem at -20, so paid becomes 80. For ITEM costs
		/// this returns 0.
		/// </summary>
		public int afterPayedGem {
			get {
				if (_course.cost_type == GachaCostType.HC_PAYED) {
					return beforePayedGem - _course.cost_value;
				}
				else if (_course.cost_type == GachaCostType.HC) {
					int remainFreeGem = beforeFreeGem - _course.cost_value;
					if (0 <= remainFreeGem) {
						return beforePayedGem;
					}
					else if (0 <= beforePayedGem + remainFreeGem) {
						return beforePayedGem + remainFreeGem;
					}
					else {
						return 0;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// If both balances together cannot cover an HC cost, the shortfall shows here as a
		/// negative number. Example: free 10, paid 5, cost 50 gives -35.
		/// </summary>
		public int afterFreeGem {
			get {
				if (_course.cost_type == GachaCostType.HC_PAYED) {
					return beforeFreeGem;
				}
				else if (_course.cost_type == GachaCostType.HC) {
					int remainFreeGem = beforeFreeGem - _course.cost_value;
					if (0 <= remainFreeGem) {
						return remainFreeGem;
					}
					else if (0 <= beforePayedGem + remainFreeGem) {
						return 0;
					}
					else {
						return remainFreeGem + beforePayedGem;
					}
				}

				return 0;
			}
		}

		public bool costPayedHc {
			get {
				return _course.cost_type == GachaCostType.HC_PAYED ? true : false;
			}
		}

		/// <summary>
		/// True for every cost type except ITEM.
		/// </summary>
		public bool costsHc {
			get {
				return _course.cost_type == GachaCostType.ITEM ? false : true;
			}
		}

		public Master.Entity.Item costItem {
			get {
				if (_course.cost_type == GachaCostType.ITEM) {
					return Master.Items.GetById(_course.cost_item_id);
				}

				return null;
			}
		}

		public override string ToString() {
			return string.Format("[GachaCourseProxy: _course={0}]", _course);
		}

	}
}
