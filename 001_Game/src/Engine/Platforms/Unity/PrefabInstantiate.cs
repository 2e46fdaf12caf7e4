/*
 * Loads a prefab from a Resources path by its component type T, instantiates it under parent and
 * returns the new instance's T component. Resources.Load returns null when nothing of type T is at
 * that path.
 */
using UnityEngine;

namespace Engine.Platforms.Unity
{
    public static class PrefabInstantiate {
        public static T Create<T>( string prefab_path, Transform parent = null ) where T : MonoBehaviour 
        {
            var prefab = Resources.Load<T>( prefab_path );
            var instance = GameObject.Instantiate<T>( prefab, parent );
            return instance;
        }
    }
}
