/*
 * Wraps a game object's particle systems so they can be scrubbed to a chosen time instead of
 * running freely. The constructor gathers the systems on the object and all its children,
 * including inactive ones, pauses each one and turns off play-on-awake. Start restarts and plays
 * them, Simulate(t) jumps each one to t seconds after its start, and Stop halts them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Studio
{
    public class ParticleEffect : CommonEntity
    {
        private List<ParticleSystem> _ps;

        public ParticleEffect(GameObject _go) : base(_go)
        {
            _ps = new List<ParticleSystem>(_go.GetComponentsInChildren<ParticleSystem>(true));
            foreach(var it in _ps)
            {
                it.Pause();
                var main = it.main;
                main.simulationSpeed = 1f;
                main.playOnAwake = false;
            }
        }

        public float time
        {
            set
            {
                foreach(var it in _ps)
                {
                    it.time = value;
                }   
            }
        }

        public override void Hide()
        {
            _go.SetActive(false);
        }

        public override void Show()
        {
            _go.SetActive(true);
        }

        public void Start()
        {
            foreach(var it in _ps)
            {
                it.Simulate(0f, false, true );
                it.Play(false);
            }
        }

        public void Simulate(float t)
        {
            foreach(var it in _ps)
            {
                it.Play(false);
                it.Pause(false);
                // withChildren is false because child systems are already in the list, so each is
                // simulated once; restart true makes t an absolute time rather than a step added
                // on.
                it.Simulate(t, false, true);
            }
        }

        public void Stop()
        {
            foreach(var it in _ps)
            {
                it.Stop(false);
            }
        }
    }
}
