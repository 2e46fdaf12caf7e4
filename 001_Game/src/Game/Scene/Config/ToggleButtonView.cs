/*
 * Button that cycles through a list of objects, showing only the one at the current index. Each
 * tap advances the index, wrapping to 0 past the last group, updates visibility, reports the new
 * index and plays a sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Engine.Platforms.Unity.NGUI;
using Engine.Common;
using Engine.Sound;

namespace Game.Scene.Config
{
	public class ToggleButtonView : InteractionView
	{
		[SerializeField]
		private List<GameObject> _groups;
		[SerializeField]
		private SoundPlayer.SeType _toggleSound = SoundPlayer.SeType.se_touch;

		private int _index;

		private Action<int> _onChange;

		public void Initialize(int index, Action<int> on_change)
		{
			_index = index;
			_onChange = on_change;
			UpdateVisiblity();
		}

		protected override void OnTapped()
		{
			_index++;
			if(_groups.Count <= _index)
			{
				_index = 0;
			}
			UpdateVisiblity();
			_onChange.Invoke(_index);
			Singleton<SoundPlayer>.instance.PlaySe(_toggleSound);
		}

		private void UpdateVisiblity()
		{
			// An out-of-range starting index leaves every group hidden; the next tap wraps it to
			// 0.
			for(var i = 0; i < _groups.Count; i++)
			{
				_groups[i].SetActive(i == _index);
			}
		}
	}
}
