/*
 * A labelled progress bar loaded from a Resources prefab. Create instantiates and parents it, then
 * calls Init. Init records the foreground's default width and x once. SetValue maps a value and
 * maximum onto the slider's 0 to 1 range and reshapes the foreground to match.
 */
namespace Game.Scene.UI
{
	using System;
	using UnityEngine;
	using Engine.Platforms.Unity;

	public class SliderBar : MonoBehaviour 
	{
		[SerializeField] private UILabel _label = null;
		[SerializeField] private UISlider _slider = null;

		private float _maxValue;
		public float maxValue { get {return _maxValue;} }

		private int _defaultWidth;
		private float _defaultX;
		private bool _isInitialized = false;
		private float _offset = 10f;
		private UIProgressBar.FillDirection[] _fillDirections = new UIProgressBar.FillDirection [2]; //進捗ゲージの増減方向


		public static SliderBar Create(Transform parent, float initialValue, float maxValue)
		{
			var prefab = Resources.Load("Scene/UI/SliderBar") as GameObject;
			var s = prefab.GetComponent<SliderBar>();
			var i = GameObject.Instantiate<SliderBar>(s);
			i.transform.parent =parent;
			i.transform.localPosition = Vector3.zero;
			i.transform.localScale = Vector3.one;

			i.Init(parent, initialValue, maxValue);

			return i;
		}

		public void Init(Transform parent, float initialValue, float maxValue, bool background = true)
		{
			//初回のみ行うイニシャライズ
			if (!_isInitialized)
			{
				// Reached only on the first Init; later calls change nothing, including maxValue
				// and the background flag.
				_maxValue = maxValue;
				_label.text = "" ;
				_defaultWidth = _slider.foregroundWidget.width;
				_defaultX = _slider.foregroundWidget.transform.localPosition.x;
				_slider.foregroundWidget.height = _slider.foregroundWidget.height;
				_slider.backgroundWidget.gameObject.SetActive(background);

				//重なりは　奥：[初期値文字]＜[背景]＜[前景]＞[文字]　手前
				var depth = _slider.backgroundWidget.depth;		
				// The next line overwrites this one, so the foreground ends at depth + 1; with a
				// background depth of 10 the result is background 9, foreground 11, label 13.
				_slider.foregroundWidget.depth = depth + 2;
				_slider.foregroundWidget.depth = depth + 1;		//背景の次		
				_slider.backgroundWidget.depth = depth - 1;		//背景の前
				_label.depth = depth + 3;				//最手前
				
				SetValue(initialValue,maxValue);
				_isInitialized = true;
			}	
		}

		/// <summary>
		/// Does not change maxValue, which keeps the value given to Init.
		/// </summary>
		public void SetValue(float value, float max)
		{
			//値を0.0～1.0として設定
			if (max <= 0f)
			{
				// A maximum of zero or less shows an empty bar instead of dividing by it.
				_slider.value = 0f;
			}
			else
			{
				_slider.value = Mathf.Clamp01(value/max);
			}
			UISprite fore = (UISprite)_slider.foregroundWidget;
		
			//バーの長さ調整
			if (Math.Abs(1f - _slider.value) < Mathf.Epsilon )
			{
				// A full bar, compared with a tolerance, gets back the width and x recorded in
				// Init.
				fore.type = UIBasicSprite.Type.Sliced;
				fore.transform.LocalPositionX(_defaultX);
				fore.width = _defaultWidth;
			}
			else 			
			{
				fore.type = UIBasicSprite.Type.Advanced;// (Advancedでないとフィルできない)
				fore.rightType = UIBasicSprite.AdvancedType.Invisible;
				// A partial bar is widened by _offset and moved by half of it; a default width of
				// 200 becomes 210, with x shifted by 5.
				fore.transform.LocalPositionX(_defaultX + _offset/2f);
				fore.width = _defaultWidth + (int)_offset;
			} 
		}

		public void SetText(string  value)
		{
			_label.text = value ;
		}

		void Start () 
		{
		}

		void Update () 
		{
		}
	}
}
