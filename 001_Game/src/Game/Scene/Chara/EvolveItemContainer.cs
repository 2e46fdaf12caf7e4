/*
 * Lists the items and gold a character needs to evolve, decides whether the submit button is
 * usable, and plays the icon and screen effects around an evolution. SetCharacter reads the
 * character's evolution cost and builds one SourceItem per filled cost slot. It clones the hidden
 * _source template into _grid for each one, and enables submit only when the stock checks pass and
 * the user's gold covers the cost. The rows built there stay in _activeIcons, which
 * AnimationBefore later sends spiralling toward the character texture before clearing the grid. A
 * TaskExecutor created in Awake and run every Update is handed to each cost icon.
 */
namespace Game.Scene.Chara
{
	using UnityEngine;
	using System;
	using Game.Scene.Equipment;
	using Game.Scene.UI;
	using Game.Model.Proxy;
	using global::Network.Api;
	using System.Collections.Generic;
	using Master;
	using Master.Entity;
	using Engine.Common;
	using Engine.Platforms.Unity;
	using Engine.Platforms.Unity.Asset;
	using Engine.Platforms.Unity.NGUI;
	using Engine.Platforms.Unity.NGUI.Dialog;
	using Engine.Sound;

	public class EvolveItemContainer : MonoBehaviour
	{
		#region private
		[SerializeField]
		private InteractionView _SubmitButton;
		[SerializeField]
		private UILabel _cost;
		/// <summary>
		/// Template row, kept inactive; SetCharacter instantiates one copy per cost item and
		/// parents it to _grid.
		/// </summary>
		[SerializeField]
		private SourceInventoryView _source;
		[SerializeField]
		private UIGrid _grid;
		private Action _onSubmit;
		/// <summary>
		/// Rows built by the last SetCharacter and iterated by AnimationBefore; stays null until
		/// SetCharacter gets past its cost check.
		/// </summary>
		private List<SourceInventoryView> _activeIcons = null;
		private TaskExecutor _te;
		#endregion

		#region class
		/// <summary>
		/// Pairs one required item id and count with the number the user holds.
		/// </summary>
		private class SourceItem
		{
			public int StockCount;
			public int requireItemId;
			public int RequireCount;
			/// <summary>
			/// Set to true only inside CreateIcon, when the user holds the item and at least the
			/// required number, so read valid after CreateIcon.
			/// </summary>
			private bool _valid = false;
			public SourceItem(int StockCount,int requireItemId, int requireCount)
			{
				this.StockCount = StockCount;
				this.requireItemId = requireItemId;
				RequireCount = requireCount;
			}
			public InteractionView CreateIcon(TaskExecutor te)
			{
				var item = Engine.Common.Singleton<UserDataProxy>.instance.GetUserItemProxy(requireItemId);
				// An item the user has never held gets a zero-count placeholder, so its icon can
				// still be drawn, shown disabled.
				if (item == null)
				{
					global::Network.Api.UserItem ui = new UserItem(requireItemId, 0);
					CountEvolveItemIconView civ = CountEvolveItemIconView.CreateSmall(ui, RequireCount, te);
					civ.Disable();
					return civ;
				}
				else
				{
					var civ = CountEvolveItemIconView.CreateSmall(item.userItem, RequireCount, te);
					// Example: 3 required and 2 held gives a disabled icon with _valid left false;
					// 3 held sets it true.
					if (item.userItem.num < requireCount)
					{
						civ.Disable();
					}
					else
					{
						_valid = true;
					}
					return civ;
				}

			}
			public InventoryProxy CreateInventoryProxy()
			{
				InventoryProxy proxy = new InventoryProxy(Items.GetById(requireItemId), requireCount);
				return proxy;
			}
			public int requireCount { get { return RequireCount; } }
			public int stockCount { get { return StockCount; } }
			public int rarity
			{
				get
				{
					Item item = Items.GetById(requireItemId);
					if (item.type == ItemType.EQUIPMENT_MATERIAL)
					{
						return item.param_1;
					}
					else
					{
						return 1;//特に他のレアリティのチェックロジック無いからとりあえずこれ
					}
				}
			}
			public int level { get { return 1; } }
			public bool valid { get { return _valid; } }
		}
		#endregion
		#region methods
		/// <summary>
		/// Stores the action OnSubmit runs on a submit tap; with a null action, taps do nothing.
		/// </summary>
		public void Initialize(Action _onSubmit)
		{
			this._onSubmit = _onSubmit;
		}
		public void SetCharacter(UserCharacterProxy character)
		{
			//アイコンをクリア
			foreach (Transform t in _grid.GetChildList())
			{
				// Destroy takes effect later in the frame, so each child is unparented first to
				// drop it from the grid at once.
				t.parent = null;
				UnityEngine.Object.Destroy(t.gameObject);
			}
			_source.gameObject.SetActive(false);

			// The placeholder cost and the disabled button are set first, so the early return
			// below leaves nothing submittable.
			_cost.text = "---";
			_SubmitButton.GetComponent<ButtonTweener>().Disable();
			if (character.unitEvolutionCostProxy == null || character.unitEvolutionCostProxy.valid == false)
			{
				return;
			}

			var cmodel = character.unitEvolutionCostProxy;
			_sourceList = new List<SourceItem>();
			// Lookups below run on a copy of the user's item list.
			List<UserItem> src = new List<UserItem>(Engine.Common.Singleton<UserDataProxy>.instance.userItems);
			// Three cost slots; AddSourceItem skips any slot whose id or count is zero or
			// negative.
			AddSourceItem(src, cmodel.CostItem1.item_id, cmodel.CostItem1.num);
			AddSourceItem(src, cmodel.CostItem2.item_id, cmodel.CostItem2.num);
			AddSourceItem(src, cmodel.CostItem3.item_id, cmodel.CostItem3.num);
			//UI構築
			bool valid = true;
			_activeIcons = new List<SourceInventoryView>();
			for (int i = 0; i < _sourceList.Count; i++)
			{
				InteractionView view = _sourceList[i].CreateIcon(_te);
				InventoryProxy model = _sourceList[i].CreateInventoryProxy();
				if (null == view) continue;
				var obj = Instantiate(_source);
				// Slot numbers given to each row start at 1.
				obj.Initialize(i + 1, _sourceList[i].requireCount, _sourceList[i].stockCount, view);
				obj.gameObject.SetActive(true);
				obj.transform.ResetTo(_grid);
				// model is declared inside the loop, so each icon's closure opens the detail
				// dialog for its own item.
				view.tappedAction += tapped =>
				{
					//詳細ダイアログを開く簡易的な処理
					MaterialDetailDialogView md = MaterialDetailDialogView.Create();
					md.Initialize(model);
					DialogStack.instance.PushInstance(md, res =>
					{
						DialogStack.instance.Pop();
					}
					);
				};
				_activeIcons.Add(obj);
				// valid starts true and is ANDed with each row's result, so one short item keeps
				// the button disabled.
				valid &= _sourceList[i].valid;
			}
			_grid.Reposition();
			// N0 gives group separators and no decimals, e.g. 12345 becomes 12,345 under a
			// comma-grouping culture.
			_cost.text = cmodel.gold.ToString("N0");
			// Gold is checked after the items: 5000 needed with 4000 held disables submit even
			// when the items suffice.
			if (cmodel.gold > Singleton<UserDataProxy>.instance.userData.user.gold)
			{
				valid = false;
			}
			if (valid)
			{
				_SubmitButton.GetComponent<ButtonTweener>().Enable();
			}
			else
			{
				_SubmitButton.GetComponent<ButtonTweener>().Disable();
			}
		}
		void AddSourceItem(List<UserItem> src, int item_id, int count)
		{
			if (0 >= item_id || 0 >= count)
			{
				return;
			}
			var proxy = FindSourceItem(src, item_id);
			if (proxy != null)
			{
				// Stock comes from the first user item with this id; with no match the row records
				// zero stock.
				_sourceList.Add(new SourceItem(proxy.num, item_id, count));
			}
			else
			{
				_sourceList.Add(new SourceItem(0, item_id, count));
			}
		}
		UserItem FindSourceItem(List<UserItem> src, int item_id)
		{
			UserItem p = src.Find(obj => obj.item_id == item_id);
			return p;
		}

		private List<SourceItem> _sourceList;
		#region MonoBehaviour
		void Awake()
		{
			// Subscribed once here, so repeated SetCharacter calls add no duplicate handlers.
			_SubmitButton.tappedAction += OnSubmit;
			_te = new TaskExecutor();
		}
		void OnSubmit(InteractionView view)
		{
			if (_onSubmit != null)
			{
				_onSubmit();
			}

		}
		void Update()
		{
			if (_te != null)
			{
				_te.Execute();
			}
		}
		#endregion
		#region animation
		/// <summary>
		/// Expects SetCharacter to have filled _activeIcons. StartCoroutine runs each IconUpAnim up
		/// to its first yield at once, so the trails spawn at the icons' positions before the rows
		/// are destroyed below; the trails hang from this container rather than the grid, so they
		/// survive.
		/// </summary>
		public System.Collections.IEnumerator AnimationBefore(UITexture actor_tex)
        {
			//アイコンが飛んで行く演出
			for(int i = 0; i < _activeIcons.Count; ++i)
            {
				StartCoroutine(IconUpAnim(actor_tex, _activeIcons[i], i, _activeIcons.Count));
			}
			//アイコンをクリア
			foreach (Transform t in _grid.GetChildList())
			{
				t.parent = null;
				UnityEngine.Object.Destroy(t.gameObject);
			}

			// The trails run for about 2 s; this wait lets them travel before the evolve effect
			// appears under actor_tex.
			yield return new SleepCoroutine(1.0f);
			//進化エフェクト
			var ev_instance = Instantiate(Resources.Load("ui_eff_evolve1") as GameObject);
			ev_instance.transform.ResetTo(actor_tex);

			//画面をフラッシュ
			SingletonBehaviour<ScreenFade>.instance.SetFadeColor(Color.white);
			yield return new SleepCoroutine(0.5f);
			yield return SingletonBehaviour<ScreenFade>.instance.StartFade(false, 0.5f);

			// The effect is removed only after the fade finishes.
			Destroy(ev_instance);
		}
		public System.Collections.IEnumerator AnimationAfter(UITexture actor_tex)
        {
			//進化エフェクト
			var ev_instance = Instantiate(Resources.Load("ui_eff_evolve2") as GameObject);
			ev_instance.transform.ResetTo(actor_tex);

			//アイコンの色を変える
			actor_tex.GetComponent<TweenColor>().enabled = true;
			// Restarting the tween replays the colour change from its start on every evolution.
			actor_tex.GetComponent<TweenColor>().ResetToBeginning();


			//画面をブラックアウト
			yield return SingletonBehaviour<ScreenFade>.instance.StartFade(true, 0.5f);

			yield return new SleepCoroutine(1.0f);

			// Puts the fade colour back to black after the white set in AnimationBefore.
			SingletonBehaviour<ScreenFade>.instance.SetFadeColor(Color.black);

			// The 3 s delay keeps the effect playing after this coroutine ends.
			Destroy(ev_instance, 3f);
		}
        #endregion
        #endregion
        #region animation
        System.Collections.IEnumerator IconUpAnim(UITexture actor_tex, SourceInventoryView icon, int index,int max)
		{
			// The start point keeps only the icon's height, centred at x 0.
			Vector3 f_pos = new Vector3(0, icon.transform.position.y, 0);
			var trail = Resources.Load("ui_eff_trail") as GameObject;
			var trail_instance = Instantiate(trail, icon.transform.position, Quaternion.identity);
			trail_instance.transform.parent = transform;
			trail_instance.transform.localScale = Vector3.one;
			// Lifted 50 local units above the icon after the scale reset.
			trail_instance.transform.localPosition += Vector3.up * 50;
			// Runs for about 2 s of frame time; t/2 maps that to 0..1 for Pos.
			for (float t = 0; t < 2.0f; )
			{
				t += Time.deltaTime;
				// Vector3.Lerp clamps its factor, so from t 0.25 on (t*4 reaches 1) pos is exactly
				// the orbit point, and the trail eases toward it by t/2 each frame.
				var pos = Vector3.Lerp(f_pos, Pos(index, max, t / 2.0f), t * 4);
				trail_instance.transform.position = Vector3.Lerp(trail_instance.transform.position, pos + actor_tex.transform.position, (t / 2.0f));
				yield return null;
			}
			Destroy(trail_instance);
		}
		/// <summary>
		/// Point on a shrinking spiral: r = index/max + 4·t01 spaces the icons evenly and adds four
		/// turns, and the radius is (1.1 − t01)/1.5. index is a float, so 1/3 stays 0.333 instead
		/// of 0. Example: index 1 of 3 at t01 0 gives 120° and radius about 0.73; at t01 1 the
		/// radius is about 0.07.
		/// </summary>
		private Vector3 Pos(float index, int max, float t01)
		{
			Vector3 v0 = Vector3.zero;
			var r = (index / max) + t01 * 4;
			v0 += new Vector3(Mathf.Cos(Mathf.PI * 2 * r), Mathf.Sin(Mathf.PI * 2 * r), 0) / 1.5f * (1.1f - t01);
			return v0;
		}
		#endregion
	}
}
