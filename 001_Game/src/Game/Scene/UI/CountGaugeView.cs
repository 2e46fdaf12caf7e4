/*
 * Draws a row of max clones of the template sprite, with the first count clones using the on
 * sprite and the rest the off sprite. Each Set destroys the clones from the previous call and
 * keeps the template hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Engine.Platforms.Unity;

namespace Game.Scene.UI
{
	public class CountGaugeView : MonoBehaviour
	{
		[SerializeField]
		private string _onSpriteName;
		[SerializeField]
		private string _offSpriteName;
		[SerializeField]
		private int padding;

		[SerializeField]
		private UISprite _src;
		private List<UISprite> _list;

		public void Set(int count, int max, Action<UISprite> initialize = null)
		{

			if (_list != null)
			{
				foreach (var obj in _list)
				{
					Destroy(obj.gameObject);
				}
			}
			_src.gameObject.SetActive(false);

			_list = new List<UISprite>();

			for (int i = 0; i < max; ++i)
			{
				var icon = GameObject.Instantiate(_src);
				icon.transform.ResetTo(this);
				// Centres the row using integer arithmetic. For example, max 4 with padding 20
				// gives -30, -10, 10, 30, and max 2 with padding 15 gives -7, 8.
				icon.transform.LocalPositionX(-(max - 1) * padding / 2 + i * padding);
				// A count above max turns all clones on, and zero or a negative count leaves all
				// of them off.
				if (i < count)
				{
					icon.spriteName = _onSpriteName;
				}
				else
				{
					icon.spriteName = _offSpriteName;
				}
				if (initialize != null)
				{
					// The callback runs before the clone is activated.
					initialize(icon);
				}
				icon.gameObject.SetActive(true);
				_list.Add(icon);
			}
		}
	}
}
