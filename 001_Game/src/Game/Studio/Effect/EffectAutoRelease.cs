/*
 * Counts down once per frame and returns its GameObject to EffectPool under the stored path when
 * the duration runs out.
 */
using UnityEngine;
using Engine.Common;


namespace Game.Studio.Effect
{
    public class EffectAutoRelease : MonoBehaviour
    {
        [HideInInspector]
        public string path;
        [HideInInspector]
        public float duration = 10;

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // At 60 fps, duration 10 lasts about 600 frames.
            duration -= Time.deltaTime;
            if (duration <= 0.0f)
            {
                Singleton<EffectPool>.instance.Release(this.path, this.gameObject);
            }
        }
    }
}
