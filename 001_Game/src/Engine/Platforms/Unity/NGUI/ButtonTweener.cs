/*
 * Gives an InteractionView button press feedback. On press every included child widget's colour
 * tweens toward double brightness and the object scales up slightly; on release both play back,
 * and a tap resets them at once. Sound effects accompany press and tap. Disable and Enable switch
 * the collider and halve or restore stored widget colours, and every handler ignores input while
 * the collider is off. Setup runs lazily in Initialize, so the public methods work whether or not
 * Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;
using Engine.Sound;
using Engine.Common;

namespace Engine.Platforms.Unity.NGUI
{
	/// <summary>
	/// ボタントゥイーナー
	/// </summary>
	[RequireComponent(typeof(InteractionView))]
	public class ButtonTweener : MonoBehaviour
	{
		/// <summary>
		/// 反応させない色対象
		/// </summary>
		[SerializeField]
		private List<UIWidget> _onPressHighlightExcludeWidget;

		/// <summary>
		/// スケールトゥイーンするか
		/// </summary>
		[SerializeField]
		private bool _scaleTween = true;

		/// <summary>
		/// トゥイーンリスト
		/// </summary>
		private List<UITweener> _tweenList;

		/// <summary>
		/// カラー
		/// </summary>
		private Dictionary<UIWidget, Color> _srcColor;

		/// <summary>
		/// 初期化したか？
		/// </summary>
		private bool _initialized;

		/// <summary>
		/// インタラクティブ
		/// </summary>
		private InteractionView _interaction;

		/// <summary>
		/// 長さ(1.0f = 1秒)
		/// </summary>
		private float _duration = 0.1f;

		/// <summary>
		/// スケール値
		/// </summary>
		private float _scaling = 0.05f;

		/// <summary>
		/// タップされたときに鳴らすSE
		/// </summary>
		[SerializeField]
		private SoundPlayer.SeType _tapSeType = SoundPlayer.SeType.se_ok_s;

		/// <summary>
		/// 起動直後
		/// </summary>
		private void Awake()
		{
			Initialize();
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		private void Initialize()
		{
			// The guard makes Initialize run its setup once; a second pass would add duplicate
			// tween components and subscribe the handlers twice.
			if (_initialized)
				return;
			_initialized = true;

			_interaction = GetComponent<InteractionView>();

			_tweenList = new List<UITweener>();

			// Includes inactive children; widgets in the exclude list are removed, so they keep
			// their colour and get no TweenColor.
			List<UIWidget> l = new List<UIWidget>(GetComponentsInChildren<UIWidget>(true));
			foreach (UIWidget w in _onPressHighlightExcludeWidget)
			{
				l.Remove(w);
			}
			// Original colours are stored once here, and Disable and Enable always work from them,
			// so calling Disable twice does not darken further.
			_srcColor = new Dictionary<UIWidget, Color>();
			foreach (UIWidget w in l)
			{
				_srcColor.Add(w, w.color);
			}

			foreach (UIWidget w in l)
			{
				var c = w.gameObject.AddComponent<TweenColor>();
				c.enabled = false;
				c.duration = _duration;
				c.from = w.color;
				// RGB is doubled and alpha kept, brightening the widget while it is pressed.
				c.to = new Color (w.color.r * 2f, w.color.g * 2f, w.color.b * 2f, w.color.a);
				c.style = UITweener.Style.Once;
				c.ignoreTimeScale = true;
				_tweenList.Add (c);
			}

			if (_scaleTween)
			{
				var c = gameObject.AddComponent<TweenScale>();
				c.enabled = false;
				c.duration = _duration;
				c.from = gameObject.transform.localScale;
				// Each axis grows by _scaling in the direction of its sign, so a mirrored axis of
				// -1 becomes -1.05 rather than -0.95.
				c.to = new Vector3(gameObject.transform.localScale.x + _scaling * Mathf.Sign(gameObject.transform.localScale.x), gameObject.transform.localScale.y + _scaling * Mathf.Sign(gameObject.transform.localScale.y), gameObject.transform.localScale.z + _scaling * Mathf.Sign(gameObject.transform.localScale.z));
				c.style = UITweener.Style.Once;
				c.ignoreTimeScale = true;
				_tweenList.Add(c);
			}

			_interaction.pressedAction += Button_pressedAction;
			_interaction.tappedAction += Button_tappedAction;
			_interaction.releasedAction += Button_releasedAction;
		}

		/// <summary>
		/// 押下開始
		/// </summary>
		/// <param name="pSender">送信者</param>
		private void Button_pressedAction(InteractionView pSender)
		{
			// A disabled collider marks the button as switched off by Disable; press, tap and
			// release all return early then.
			if (!_interaction.boxCollider.enabled)
				return;
			foreach (var t in _tweenList)
			{
				t.PlayForward();
			}
			Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch, 1f);
		}

		/// <summary>
		/// タップ
		/// </summary>
		/// <param name="pSender">送信者</param>
		private void Button_tappedAction(InteractionView pSender)
		{
			if (!_interaction.boxCollider.enabled)
				return;
			// A tap disables the tweens and jumps them to their start values rather than
			// reversing, so the button snaps back instantly.
			foreach (var t in _tweenList)
			{
				t.enabled = false;
				t.ResetToBeginning();
			}
			Singleton<SoundPlayer>.instance.PlaySe(_tapSeType, 1f);
		}

		/// <summary>
		/// 離した
		/// </summary>
		/// <param name="pSender">送信者</param>
		private void Button_releasedAction(InteractionView pSender)
		{
			if (!_interaction.boxCollider.enabled)
				return;
			foreach (var t in _tweenList)
			{
				t.PlayReverse();
			}
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public void Disable()
		{
			Initialize();
			_interaction.boxCollider.enabled = false;
			foreach (var kv in _srcColor)
			{
				var color = kv.Value;
				int p = 2;
				// Halves the RGB of the stored original colour and leaves alpha unchanged.
				kv.Key.color = new Color(color.r / p, color.g / p, color.b / p, color.a);
			}
		}

		/// <summary>
		/// 表示
		/// </summary>
		public void Enable()
		{
			Initialize();
			_interaction.boxCollider.enabled = true;
			foreach (var kv in _srcColor)
			{
				kv.Key.color = kv.Value;
			}
		}

		/// <summary>
		/// 有効／無効を指定します
		/// </summary>
		/// <param name="enalbe">有効にするか</param>
		public void SetEnable(bool enalbe)
		{
			if (enalbe)
				Enable();
			else
				Disable();
		}
	}
}
