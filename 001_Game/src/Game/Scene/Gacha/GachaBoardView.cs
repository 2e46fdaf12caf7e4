/*
 * Runs the envelope board phase of a gacha draw. Animation rolls a paper result for each reward,
 * sets the single-envelope or ten-envelope sprites from those results, picks a random message and
 * plays the board animator state. Play activates the board, starts Animation and waits until the
 * animator's current state has finished or Skip has cleared _animation. It then unsubscribes Skip
 * from the shared tap view and hides the board.
 */
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.Model.Proxy;
using Master;
using Master.Entity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Gacha
{
	/// <summary>
	/// 演出はオリジナル尊重で作成。
	/// ちゃんと管理はしないよ!!!!!!!!!
	/// </summary>
	public class GachaBoardView : MonoBehaviour
	{
		[SerializeField] Animator _anim = null;
		[SerializeField] GameObject _mask = null;
		[SerializeField] GameObject _messageBallon = null;
		[SerializeField] UILabel _messageText = null;

		// １封筒
		[SerializeField] UI2DSprite _ren1other = null;
		[SerializeField] UI2DSprite _ren1bg = null;
		[SerializeField] UI2DSprite _ren1fg = null;

		// １０封筒
		[SerializeField] List<UI2DSprite> _ren10bg = null;
		[SerializeField] List<UI2DSprite> _ren10fg = null;

		[SerializeField] UI2DSprite _goldSrc = null;
		[SerializeField] UI2DSprite _rainbowSrc = null;

		bool _upgraded = false;
		/// <summary>
		/// One of these is picked at random for the message label on each play.
		/// </summary>
		List<string> message = new List<string>{
			"向こうで仲間が\n待っているぞ",
			"ハンターを\n探しておいたぞ",
			"凄腕のハンターを\n探しておいたぞ",
		};
		/// <summary>
		/// One paper outcome for a reward. before and after are rarity values that GetPaper turns
		/// into sprites, and rate is this outcome's weight out of 100.
		/// </summary>
		class PaperUpgrade
		{
			public int before;
			public int after;
			public int rate;
			public bool upgraded { get { return before < after; } }
			public PaperUpgrade(int before, int after, int rate)
			{
				this.before = before;
				this.after = after;
				this.rate = rate;
			}
		}
		/// <summary>
		/// Keyed by the unit's rarity. Each list's rates sum to 100, so a roll from 1 to 100 always
		/// selects an entry. For rarity 4, a roll of 60 passes 55, then 60−55−15 = −10 selects (3,
		/// 4), an upgrade.
		/// </summary>
		static Dictionary<int, List<PaperUpgrade>> upgradeMaster =
			new Dictionary<int, List<PaperUpgrade>>{
				{3, new List<PaperUpgrade> {
						new PaperUpgrade(3, 3, 100),
					}
				},
				{4, new List<PaperUpgrade> {
						new PaperUpgrade(3, 3, 55),
						new PaperUpgrade(3, 4, 15),
						new PaperUpgrade(4, 4, 30),
					}
				},
				{5, new List<PaperUpgrade> {
						new PaperUpgrade(3, 3, 45),
						new PaperUpgrade(3, 4, 30),
						new PaperUpgrade(3, 5, 3),
						new PaperUpgrade(4, 4, 15),
						new PaperUpgrade(4, 5, 5),
						new PaperUpgrade(5, 5, 2),
					}
				},
			};
		/// <summary>
		/// Holds one entry per reward, in the same order as rewardList. Null means no paper change.
		/// Entries are cleared at the start of each play, so a second play on the same view starts
		/// empty.
		/// </summary>
		List<PaperUpgrade> _upgradeResult = new List<PaperUpgrade>();

		/// <summary>
		/// Rarity 4 gives the gold sprite, 5 the rainbow sprite, and any other value the current
		/// sprite of _ren1bg.
		/// </summary>
		Sprite GetPaper(int rarity)
		{
			if (rarity == 4) {
				return _goldSrc.sprite2D;
			}
			if (rarity == 5) {
				return _rainbowSrc.sprite2D;
			}
			return _ren1bg.sprite2D;
		}

		InteractionView _tap;
		Coroutine _animation;

		/// <summary>
		/// Stopping Animation and clearing _animation ends the WaitWhile in Play on its next check.
		/// </summary>
		void Skip(InteractionView obj)
		{
			StopCoroutine(_animation);
			_animation = null;
		}

		void Sound(string cue_name)
		{
			Singleton<SoundPlayer>.instance.PlaySe("se_system", cue_name, 1);
		}

		/// <summary>
		/// Plays only after some reward has rolled a paper whose after is above its before.
		/// </summary>
		void SoundIfUpgraded(string cue_name)
		{
			if (_upgraded) {
				Singleton<SoundPlayer>.instance.PlaySe("se_system", cue_name, 1);
			}
		}

		/// <summary>
		/// Subscribes Skip to the shared tap view; Play removes it when the board phase ends.
		/// </summary>
		void StartAcceptSkip()
		{
			_tap.tappedAction += Skip;
		}

		public IEnumerator Play(InteractionView tap, CharacterConvertProxy gacha_draw)
		{
			_tap = tap;
			gameObject.SetActive(true);

			_animation = StartCoroutine(Animation(gacha_draw));

			// Animation never clears _animation itself, so this wait ends either when the
			// animator's normalized time reaches 1 or through Skip.
			yield return new WaitWhile(() =>
				_anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 &&
				_animation != null);

			tap.tappedAction -= Skip;
			gameObject.SetActive(false);
		}

		IEnumerator Animation(CharacterConvertProxy gacha_draw)
		{
			// _upgradeResult gets exactly one entry per reward, null for non-units and for
			// rarities without a table, so its indices match rewardList.
			_upgradeResult.Clear();
			foreach(var it in gacha_draw.rewardList)
			{
				// 魔法石など余計なものは飛ばす
				if (it.type != InventoryProxy.InventoryType.UNIT)
				{
					_upgradeResult.Add(null);
					continue;
				}
				Unit unit = Units.GetById(it.id);
				if (!upgradeMaster.ContainsKey(unit.rarity)) {
					_upgradeResult.Add(null);
					continue;
				}
				var map = upgradeMaster[unit.rarity];
				PaperUpgrade result = null;
				// Range with int bounds excludes 100, so rand runs from 1 to 100.
				int rand = UnityEngine.Random.Range(0, 100) + 1;
				for (int i = 0; i < map.Count; ++i) {
					rand -= map[i].rate;
					if (rand <= 0) {
						result = map[i];
						break;
					}
				}
				_upgradeResult.Add(result);
			}

			// アップグレード
			_mask.gameObject.SetActive(false);
			foreach (var it in _upgradeResult) {
				// 一枚でもあれば良い
				if (it != null && it.upgraded) {
					_upgraded = true;
					_mask.gameObject.SetActive(true);
					break;
				}
			}
			// A single reward uses the one-envelope sprites. Any other count uses the ten-slot
			// lists, which must hold at least 10 entries, since the slots from the reward count up
			// to index 9 are hidden.
			if (gacha_draw.rewardList.Count == 1) {
				_ren1other.gameObject.SetActive(true);
				if (_upgradeResult[0] != null) {
					_ren1bg.sprite2D = GetPaper(_upgradeResult[0].before);
					_ren1fg.sprite2D = GetPaper(_upgradeResult[0].after);
				}
				foreach (var it in _ren10bg) {
					it.gameObject.SetActive(false);
				}
				foreach (var it in _ren10fg) {
					it.gameObject.SetActive(false);
				}
			}
			else {
				_ren1other.gameObject.SetActive(false);
				_ren1bg.gameObject.SetActive(false);
				_ren1fg.gameObject.SetActive(false);
				for (int i = 0; i < _upgradeResult.Count; ++i) {
					if (_upgradeResult[i] == null) {
						continue;
					}
					_ren10bg[i].sprite2D = GetPaper(_upgradeResult[i].before);
					_ren10fg[i].sprite2D = GetPaper(_upgradeResult[i].after);
				}
				for (int i = _upgradeResult.Count; i < 10; ++i) {
					_ren10bg[i].gameObject.SetActive(false);
					_ren10fg[i].gameObject.SetActive(false);
				}
			}
			_messageText.text = message[UnityEngine.Random.Range(0, message.Count)];
			_anim.Play("ARC_guild");
			// This delay only keeps the coroutine running; Play's wait ends on the animator's
			// normalized time.
			yield return new WaitForSeconds(7.25f);
		}
	}
}
