using UnityEngine;

namespace SciFiArsenal
{
    public class SciFiLightFade : MonoBehaviour
    {
        private Light li;
        private float initIntensity;
        [Header("Seconds to dim the light")]
        public float life = 0.2f;
        public bool killAfterLife = true;
        /// <summary>
        /// Caches the light and its starting intensity. Without a Light only a message is printed,
        /// and Update then does nothing.
        /// </summary>
        void Start()
        {
            if (gameObject.GetComponent<Light>())
            {
                li = gameObject.GetComponent<Light>();
                initIntensity = li.intensity;
            }
            else
            {
                print("No light object found on " + gameObject.name);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (gameObject.GetComponent<Light>())
            {
                // Removes a share of the starting intensity each frame, so it reaches zero after
                // life seconds. With intensity 2, life 0.2 and 0.02 s frames, each frame removes
                // 0.2, so it takes ten frames.
                li.intensity -= initIntensity * (Time.deltaTime / life);
                if (killAfterLife && li.intensity <= 0)
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
