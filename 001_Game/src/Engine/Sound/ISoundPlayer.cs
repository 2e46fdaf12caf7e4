/*
 * Declares the service that plays background music, sound effects and voices. Initialize is a
 * coroutine, so its setup can span several frames. BGM and SE each keep their own master volume.
 * Sounds are chosen either by an enum or by a cue sheet and cue name. Per-call volumes are 0–1
 * factors, and duration arguments set how long a stop or volume change takes.
 */
using System.Collections;

namespace Engine.Sound
{
	public interface ISoundPlayer
	{
		#region Public Method

		IEnumerator Initialize();

		float MasterVolumeBgm { get; set; }
		float MasterVolumeSe { get; set; }

		void PlayBgm(SoundPlayer.BgmType type, float volume01 = 1f, float seek = 0f);
		void PlayBgm(string cuesheet_name, string cue_name, float volume01 = 1f, float seek = 0f);
		void StopBgm(float duration = 0f);
		void VolumeBgm(float voulme01, float duration = 0f);
		void PauseBgm(bool pause);

		void PlaySe(SoundPlayer.SeType type, float volume01 = 1f);
		void PlaySe(string cuesheet_name, string cue_name, float volume01 = 1f);
		void StopSe(float duration = 0f);
		void StopSe(SoundPlayer.SeType type, float duration = 0f);
		void StopSe(string cuesheet_name, string cue_name, float duration = 0f);
		void VolumeSe(string cuesheet_name, string cue_name, float volume01 = 1f, float duration = 0f);
		void PauseSe(bool pause);
		void PlayVoice(string cuesheet_name, string cue_name, float volume01 = 1f, System.Action on_complete = null);
		void StopVoice();
        #endregion
    }
}
