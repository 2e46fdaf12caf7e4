/*
 * Base MonoBehaviour with show and hide helpers and with helpers that clone or create a GameObject
 * under an optional parent and set its local transform.
 */
using UnityEngine;

namespace Engine.Platforms.Unity
{
    public abstract class BaseBehaviour : MonoBehaviour
    {
        protected BaseBehaviour()
        {
        }

        public virtual void Active()
        {
            gameObject.SetActive(true);
        }

        public virtual void Inactive()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Assigning transform.parent keeps the world pose and changes the local values, so the
        /// source's local position, rotation and scale are copied afterwards.
        /// </summary>
        public static GameObject InstantiateTo(GameObject gameobject, GameObject parent)
        {
            GameObject instance = Object.Instantiate<GameObject>(gameobject);
            if (parent != null) {
                instance.transform.parent = parent.transform;
            }
            instance.transform.localPosition = gameobject.transform.localPosition;
            instance.transform.localRotation = gameobject.transform.localRotation;
            instance.transform.localScale = gameobject.transform.localScale;
            return instance;
        }

        /// <summary>
        /// Returns null when the clone has no component of type T.
        /// </summary>
        public virtual T Clone<T>(GameObject parent) where T : Component
        {
            GameObject instance = InstantiateTo(gameObject, parent);
            T component = instance.GetComponent<T>();
            return component;
        }

        public virtual T Clone<T>(Component parent) where T : Component
        {
            return Clone<T>(parent != null ? parent.gameObject : null);
        }

        /// <summary>
        /// Builds an empty object named after T, with identity local position, rotation and scale
        /// under the optional parent.
        /// </summary>
        public static T Create<T>(GameObject parent) where T : Component
        {
            GameObject instance = new GameObject();
            instance.name = typeof(T).Name;
            if (parent != null) {
                instance.transform.parent = parent.transform;
            }
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;
            T component = instance.AddComponent<T>();
            return component;
        }
    }
}
