// The game's own CRI sound player, kept as plain state: it plays nothing; sound effects and voices report done at once.
using System.Collections;
using System.Collections.Generic;
using Engine.Sound;

namespace Engine.Platforms.Unity.CRI
{
    public class CriPlayer : SingletonBehaviour<CriPlayer>
    {
        /// <summary>
        /// Only records name, volume and completed; master volume, pause and resume change nothing.
        /// </summary>
        private class Handler : ISoundHandler
        {
            public Handler(string name, float volume, bool completed)
            {
                this.name = name;
                this.volume = volume;
                this.completed = completed;
            }

            public string name { get; private set; }
            public bool completed { get; private set; }
            public float volume { get; set; }

            public void SetMasterVolume(float vol) { }

            public ISoundHandler Stop()
            {
                completed = true;
                return this;
            }

            public ISoundHandler Pause() { return this; }

            public ISoundHandler Resume() { return this; }
        }

        private readonly Queue<IEnumerator> _bgmCommands = new Queue<IEnumerator>();
        private bool _bgmRunning;

        /// <summary>
        /// BGM commands run one after another, each to its end.
        /// </summary>
        public void EnqueueBgmCommand(IEnumerator command)
        {
            _bgmCommands.Enqueue(command);
            if (!_bgmRunning)
            {
                // The flag is set before the coroutine starts, so commands queued while it runs
                // join the same loop and no second one starts.
                _bgmRunning = true;
                StartCoroutine(RunBgmCommands());
            }
        }

        private IEnumerator RunBgmCommands()
        {
            while (0 < _bgmCommands.Count)
            {
                // Yielding the enumerator makes Unity run it as a nested coroutine to its end
                // before the next is taken.
                yield return _bgmCommands.Dequeue();
            }
            _bgmRunning = false;
        }

        public ISoundHandler Bgm(string cuesheet_name, string cue_name, float master_volume, float volume01, float seek)
        {
            // A BGM handler stays not completed until Stop.
            return new Handler(cue_name, volume01, false);
        }

        public ISoundHandler Se(string cuesheet_name, string cue_name = null, float master_volume = 1f, float volume01 = 1f)
        {
            // The cue name is used when given, else the cue sheet name.
            return new Handler(cue_name ?? cuesheet_name, volume01, true);
        }
    }
}
