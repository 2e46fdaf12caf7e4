/*
 * Binds three snap sliders to the sound player's BGM, SE and voice master volumes, using volume =
 * tick / 4. A stored volume of 0.5 starts at tick 2, 0.6 truncates to tick 2, and moving to tick 3
 * writes 0.75 back immediately.
 */
using UnityEngine;
using Engine.Sound;
using Engine.Common;

namespace Game.Scene.Config
{
	public class OptionView : MonoBehaviour
	{
		[SerializeField]
		private SnapSliderView _bgm;
		[SerializeField]
		private SnapSliderView _se;
		[SerializeField]
		private SnapSliderView _voice;
		[SerializeField]
		private ToggleButtonView _speed;

		public void Initialize()
		{
            _bgm.Initialize((int)(Singleton<SoundPlayer>.instance.MasterVolumeBgm * 4F), (obj) =>
            {
                Singleton<SoundPlayer>.instance.MasterVolumeBgm = (float)obj / 4F;
            });
            _se.Initialize((int)(Singleton<SoundPlayer>.instance.MasterVolumeSe * 4F), (obj) =>
            {
                Singleton<SoundPlayer>.instance.MasterVolumeSe = (float)obj / 4F;
            });
            _voice.Initialize((int)(Singleton<SoundPlayer>.instance.MasterVolumeVoice * 4F), (obj) =>
            {
                Singleton<SoundPlayer>.instance.MasterVolumeVoice = (float)obj / 4F;
            });
		}
	}
}
