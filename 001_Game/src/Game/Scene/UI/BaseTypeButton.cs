/*
 * Base for buttons that record the original colour of every child UIWidget on their first Init and
 * apply TypeButtonData.enable through the enable property. Disabling turns input off and dims the
 * widgets with Blur, and Focus restores the recorded colours.
 */
using System.Collections.Generic;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity;
using UnityEngine;

namespace Game.Scene.UI
{
	public class BaseTypeButton : InteractionView
	{
		bool _initialized = false;
		protected TypeButtonData _data;
		protected List<UIWidget> _listWidget;
		protected Dictionary<UIWidget, Color> _dictColorCache;
		protected bool _enable = false;

		public virtual TypeButtonData data
		{
			get {
				return _data;
			}
		}

		public virtual bool enable
		{
			get
			{
				return _enable;
			}
			set
			{
				// Enabling only turns input back on; colours come back only when Focus is called.
				_enable = value;
				enableInput = value;
				if(!_enable)
				{
					Blur();
				}
			}
		}
		public virtual Vector3 position {
			set {
				transform.localPosition = value;
			}
		}

		public virtual Vector3 GetTargetPosition()
		{
			return this.gameObject.transform.localPosition;
		}

		public virtual void Init(TypeButtonData data)
		{
			_data = data;
			// Colours are recorded once, including inactive children, so widgets added after the
			// first Init are never touched by Focus or Blur.
			if(!_initialized)
			{
				_dictColorCache = new Dictionary<UIWidget, Color>();
				_listWidget = new List<UIWidget>();
				foreach(var obj in GetComponentsInChildren<UIWidget>(true))
				{
					_dictColorCache.Add(obj, obj.color);
					_listWidget.Add(obj);
				}
				_initialized = true;
			}
			enable = _data.enable;
		}		

		public virtual void SetActive(bool enable)
		{
			gameObject.SetActive(enable);
		}

		public virtual void Focus()
		{
			// Focus and Blur do nothing until Init has run.
			if(_listWidget == null)
			{
				return;
			}
			foreach(var obj in _listWidget)
			{
				obj.color = _dictColorCache[obj];
			}
		}

		public virtual void Blur()
		{
			if(_listWidget == null)
			{
				return;
			}
			foreach(var obj in _listWidget)
			{
				var color = _dictColorCache[obj];
				// Halves RGB and keeps alpha, always starting from the recorded colour. For
				// example, (1, 0.6, 0.2, 1) becomes (0.5, 0.3, 0.1, 1), and a repeated Blur gives
				// the same result.
				obj.color = new Color(color.r / 2, color.g / 2, color.b / 2, color.a);
			}
		}


		void Start()
		{

		}

		void Update()
		{
		}

		void OnDestroy()
		{

		}
	}
}
