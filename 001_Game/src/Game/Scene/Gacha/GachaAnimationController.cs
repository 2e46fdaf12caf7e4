/*
 * Plays the gacha result sequence. The board view and the corridor view run first on the shared
 * tap view, then each unit reward is revealed in turn with its portrait, voice, rarity effects and
 * name, and the next one waits for a tap. Play starts the private _Play coroutine and polls
 * _animation each frame until it is null. That happens when _Play finishes or when a skip
 * completes. The skip path and _Play share _vp, _portraitAssetName and _skipWait, so a skip
 * releases assets only once no load is in progress.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Scene.UI;
using Game.Studio.Voice;
using Master;
using Master.Entity;
using UnityEngine;

namespace Game.Scene.Gacha
{
	/// <summary>
	/// 演出はオリジナル尊重で作成。
	/// ちゃんと管理はしないよ!!!!!!!!!
	/// </summary>
	public class GachaAnimationController : MonoBehaviour
	{
		[SerializeField] GachaBoardView _board = null;
		[SerializeField] GachaCorridorView _corridor = null;
		[SerializeField] UILabel _appeal = null;
		[SerializeField] UISprite _appealBg = null;
		/// <summary>
		/// Indexed by rarity minus 3, so element 0 is rarity 3 and element 2 is rarity 5. The three
		/// lists below use the same indexing, and their elements may be null to mean no effect for
		/// that rarity.
		/// </summary>
		[SerializeField] List<Animator> _rareLogo = null;
		[SerializeField] List<GameObject> _rareLogoFront = null;
		[SerializeField] List<GameObject> _rareLogoBack = null;
		[SerializeField] List<GameObject> _backlight = null;
		[SerializeField] Animator _chara = null;
		[SerializeField] UITexture _elevBg = null;
		[SerializeField] InteractionView _tap = null;
		/// <summary>
		/// Every texture in this list receives the same loaded portrait for the current unit.
		/// </summary>
		[SerializeField] List<UITexture> _charaTex = null;
		[SerializeField] UILabel _name = null;
		[SerializeField] RarityIconView _rare = null;
		[SerializeField] RoleIconView _role = null;
		[SerializeField] UITweener _newAlpha = null;
		[SerializeField] UITweener _newScale = null;
		[SerializeField] InteractionView _skip = null;

		/// <summary>
		/// Voice and portrait name of the unit currently shown. Each is released either at the end
		/// of its reveal or by SkipObserve.
		/// </summary>
		VoicePlayer _vp;
		string _portraitAssetName;
		/// <summary>
		/// True from the start of a unit's portrait load until its voice has loaded, so SkipObserve
		/// never unloads in the middle of a load.
		/// </summary>
		bool _skipWait;
		Coroutine _animation;

		/// <summary>
		/// The skip view stays hidden until _Play starts, and its handler is subscribed only here.
		/// </summary>
		void Awake()
		{
			_skip.tappedAction += _skip_TappedAction;
			_skip.gameObject.SetActive(false);
		}


		void _skip_TappedAction(InteractionView obj)
		{
			// The handler removes itself, so only the first tap on the skip view starts
			// SkipObserve.
			_skip.tappedAction -= _skip_TappedAction;
			StartCoroutine(SkipObserve());
		}

		public void Skip()
		{
			_skip.Tap();
		}

		/// <summary>
		/// Waits until no portrait or voice load is in flight, then releases what the current unit
		/// holds. _Play is stopped first, and clearing _animation releases Play.
		/// </summary>
		IEnumerator SkipObserve()
		{
			while (_skipWait)
			{
				yield return null;
			}

			if (_animation != null)
			{
				StopCoroutine(_animation);
			}

			if (_vp != null)
			{
				_vp.Unload();
			}

			if (!string.IsNullOrEmpty(_portraitAssetName))
			{
				Singleton<AssetPool>.instance.Unload(_portraitAssetName);
			}

			_animation = null;
		}

		public IEnumerator Play(CharacterConvertProxy gacha_draw)
		{
			_animation = StartCoroutine(_Play(gacha_draw));

			// sleep for animation completion
			while (_animation != null)
			{
				yield return null;
			}
		}

		IEnumerator _Play(CharacterConvertProxy gacha_draw)
		{
			// The skip view becomes tappable only once the animation begins.
			_skip.gameObject.SetActive(true);

			// from start to corridor
			yield return _board.Play(_tap, gacha_draw);
			// The current BGM stops when the board phase ends, and the gacha track starts only
			// after the corridor phase.
			Singleton<SoundPlayer>.instance.StopBgm(0);

			// from corridor to result
			yield return _corridor.Play(_tap, gacha_draw);
			Singleton<SoundPlayer>.instance.PlayBgm("bgm", "bgm_ui01_gacha02", 1f, 0);
			// appeal
			_appealBg.color = new Color(1, 1, 1, 0);
			DOTween.To(
				(pNewValue) => { _appealBg.alpha = pNewValue; },
				0, 1, 0.1f);
			yield return new WaitForSeconds(0.1f);
			DOTween.To(
				(pNewValue) => { _appealBg.color = new Color(pNewValue, pNewValue, pNewValue, 1); },
				1, 0, 0.5f);
			yield return new WaitForSeconds(0.5f);

			// rewardList and conversionResultListRaw are read with the same index i, so the two
			// lists must be parallel. When rewardList holds no unit entries, the loop shows
			// nothing and _Play ends straight after the opening fades.
			for (int i = 0; i < gacha_draw.rewardList.Count; i++)
			{
				// 魔法石など余計なものは飛ばす
				if (gacha_draw.rewardList[i].type != InventoryProxy.InventoryType.UNIT ||
				    gacha_draw.rewardList[i].id == 0)
				{
					continue;
				}

				// 順に描画
				Unit unit = Master.Units.GetById(gacha_draw.rewardList[i].id);
				_skipWait = true;
				// ここからアセットの取得処理
				bool tex_loaded = false;
				Texture chara_tex = null;
				// Stored before the load starts so that a skip made after this point can unload
				// the asset.
				_portraitAssetName = unit.portraitAssetName;
				// The callback only sets the locals, and the loop below polls tex_loaded once per
				// frame until it fires.
				Singleton<AssetPool>.instance.Load(
					unit.portraitAssetName,
					(obj) =>
					{
						tex_loaded = true;
						chara_tex = obj.asset as Texture;
					});

				while (!tex_loaded)
				{
					yield return null;
				}

				_vp = new VoicePlayer(unit.voice_name);
				yield return _vp.Load();
				_skipWait = false;

				// Rarity 5 adds an appeal step. The background returns to alpha 1 if an earlier
				// reveal faded it, and the unit's gatcha_text fades in. The step ends on the
				// voice's OnGachaRare callback or on a tap on the shared tap view, whichever comes
				// first.
				if (unit.rarity == 5)
				{
					// 前の背景から遷移
					if (_appealBg.alpha < 1)
					{
						DOTween.To(
							(pNewValue) => { _appealBg.alpha = pNewValue; },
							_appealBg.alpha, 1, 0.1f);
						yield return new WaitForSeconds(0.1f);
					}

					_elevBg.gameObject.SetActive(true);
					_appeal.text = unit.gatcha_text;
					bool finished = false;
					DOTween.To(
						(pNewValue) => { _appeal.alpha = pNewValue; },
						0, 1, 0.5f);

					_vp.OnGachaRare(() => { finished = true; });

					_tap.tappedAction += (obj) =>
					{
						finished = true;
					};
					_elevBg.color = Color.white;

					while (!finished)
					{
						yield return null;
					}

					DOTween.To(
						(pNewValue) => { _appeal.alpha = pNewValue; },
						_appeal.alpha, 0, 0.5f);
					yield return new WaitForSeconds(0.5f);
				}

				// Fades the background out over a time equal to its alpha. At alpha 1 this takes 1
				// s, at 0.4 it takes 0.4 s, and at 0 nothing waits.
				float bga = _appealBg.alpha;
				if (0 < bga)
				{
					DOTween.To(
						(pNewValue) => { _appealBg.alpha = pNewValue; },
						bga, 0, bga);
					yield return new WaitForSeconds(bga);
				}

				foreach (var t in _charaTex)
				{
					t.mainTexture = chara_tex;
				}

				ShowLogoBack(unit.rarity);
				ShowLogoFront(unit.rarity);
				ShowBackLight(unit.rarity);

				// Rarities other than 3, 4 or 5 play no sound effect here.
				switch (unit.rarity)
				{
					case 3:
						Singleton<SoundPlayer>.instance.PlaySe("se_system", "se_ui003_011", 1f);
						break;
					case 4:
						Singleton<SoundPlayer>.instance.PlaySe("se_system", "se_ui003_012", 1f);
						break;
					case 5:
						Singleton<SoundPlayer>.instance.PlaySe("se_system", "se_ui003_013", 1f);
						break;
				}

				_name.text = unit.name;
				_name.gameObject.SetActive(true);
				_rare.gameObject.SetActive(true);
				_role.gameObject.SetActive(true);
				_rare.UpdateRarity(unit.rarity);
				_role.UpdateIcon(unit);
				// A null conversion result for this reward shows the _newAlpha object and replays
				// _newAlpha and _newScale from their start.
				if (gacha_draw.conversionResultListRaw[i] == null)
				{
					_newAlpha.gameObject.SetActive(true);
					_newAlpha.ResetToBeginning();
					_newScale.ResetToBeginning();
					_newAlpha.PlayForward();
					_newScale.PlayForward();
				}

				_elevBg.color = Color.white;
				_chara.gameObject.SetActive(true);
				// Animators are started on a state named after their own GameObject, so each
				// object's name must match a state in its controller.
				_chara.Play(_chara.gameObject.name);
				_rareLogo[unit.rarity - 3].gameObject.SetActive(true);
				_rareLogo[unit.rarity - 3].Play(
					_rareLogo[unit.rarity - 3].gameObject.name);
				_vp.OnGacha();
				// アニメ再生完了した瞬間に呼ばれるので0.25秒くらい遅延させないと絶対間に合わない
				yield return new WaitForSeconds(0.25f);
				// The teardown below runs only after a tap. It turns off every element turned on
				// above and releases the portrait and voice, so the next reveal starts with
				// nothing shown.
				yield return TapWait();
				HideLogoBack(unit.rarity);
				HideLogoFront(unit.rarity);
				HideBackLight(unit.rarity);
				_name.text = string.Empty;
				_rare.gameObject.SetActive(false);
				_role.gameObject.SetActive(false);
				_newAlpha.gameObject.SetActive(false);
				_chara.gameObject.SetActive(false);
				_rareLogo[unit.rarity - 3].gameObject.SetActive(false);
				Singleton<AssetPool>.instance.Unload(_portraitAssetName);
				_portraitAssetName = string.Empty;
				_vp.Unload();
				_vp = null;
			}

			_animation = null;
		}

		/// <summary>
		/// Sets every material of ps and of all particle systems under it to the
		/// startingRenderQueue of the nearest UIPanel above ps, so the particles draw in that
		/// panel's queue. ps must have a UIPanel ancestor.
		/// </summary>
		private void RenderQueueModify(ParticleSystem ps)
		{
			var panel = ps.GetComponentInParent<UIPanel>();
			var queue = panel.startingRenderQueue;
			var systems = ps.gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (var it in systems)
			{
				var list = it.GetComponent<ParticleSystemRenderer>().materials;
				foreach (var mat in list)
				{
					mat.renderQueue = queue;
				}
			}
		}

		/// <summary>
		/// Shows the rarity's front logo effect. A particle system is replayed and its render queue
		/// aligned; otherwise an Animator plays the state named after the object. A null slot does
		/// nothing. ShowLogoBack and ShowBackLight follow the same steps on their own lists.
		/// </summary>
		void ShowLogoFront(int rarity)
		{
			if (null == _rareLogoFront[rarity - 3])
			{
				return;
			}

			_rareLogoFront[rarity - 3].gameObject.SetActive(true);

			// パーティクルは初期化して消してないので描画だけ
			var ps = _rareLogoFront[rarity - 3].GetComponent<ParticleSystem>();
			if (null != ps)
			{
				ps.Play();
				RenderQueueModify(ps);
				return;
			}

			// ダイヤは未生成なのでアニメなら
			if (null != _rareLogoFront[rarity - 3].GetComponent<Animator>())
			{
				_rareLogoFront[rarity - 3].GetComponent<Animator>().Play(
					_rareLogoFront[rarity - 3].gameObject.name);
			}
		}

		void ShowLogoBack(int rarity)
		{
			if (null == _rareLogoBack[rarity - 3])
			{
				return;
			}

			_rareLogoBack[rarity - 3].gameObject.SetActive(true);

			// パーティクルは初期化して消してないので描画だけ
			var ps =
				_rareLogoBack[rarity - 3].GetComponent<ParticleSystem>();
			if (null != ps)
			{
				ps.Play();
				RenderQueueModify(ps);
				return;
			}

			// ダイヤは未生成なのでアニメなら
			if (null != _rareLogoBack[rarity - 3].GetComponent<Animator>())
			{
				_rareLogoBack[rarity - 3].GetComponent<Animator>().Play(
					_rareLogoBack[rarity - 3].gameObject.name);
			}
		}

		void ShowBackLight(int rarity)
		{
			if (null == _backlight[rarity - 3])
			{
				return;
			}

			_backlight[rarity - 3].gameObject.SetActive(true);

			// パーティクルは初期化して消してないので描画だけ
			var ps = _backlight[rarity - 3].GetComponent<ParticleSystem>();
			if (null != ps)
			{
				ps.Play();
				RenderQueueModify(ps);
				return;
			}

			// ダイヤは未生成なのでアニメなら
			if (null != _backlight[rarity - 3].GetComponent<Animator>())
			{
				_backlight[rarity - 3].GetComponent<Animator>().Play(
					_backlight[rarity - 3].gameObject.name);
			}
		}

		/// <summary>
		/// Only deactivates the object; a null slot is ignored as in the Show methods.
		/// </summary>
		void HideLogoFront(int rarity)
		{
			if (null == _rareLogoFront[rarity - 3])
			{
				return;
			}

			_rareLogoFront[rarity - 3].gameObject.SetActive(false);
		}

		void HideLogoBack(int rarity)
		{
			if (null == _rareLogoBack[rarity - 3])
			{
				return;
			}

			_rareLogoBack[rarity - 3].gameObject.SetActive(false);
		}

		void HideBackLight(int rarity)
		{
			if (null == _backlight[rarity - 3])
			{
				return;
			}

			_backlight[rarity - 3].gameObject.SetActive(false);
		}

		/// <summary>
		/// Only seen while TapWait is subscribed, so taps made outside a TapWait are not counted.
		/// </summary>
		bool _tapped = false;

		void _tap_TappedAction(InteractionView obj)
		{
			_tapped = true;
		}

		/// <summary>
		/// Subscribes only for the length of the wait and clears _tapped before returning, so each
		/// call needs a new tap.
		/// </summary>
		IEnumerator TapWait()
		{
			_tap.tappedAction += _tap_TappedAction;

			// wait finish tap
			while (!_tapped)
			{
				yield return null;
			}

			_tap.tappedAction -= _tap_TappedAction;
            _tapped = false;
        }
	}
}
