/*
 * Gives each MonoBehaviour type T one shared instance: the getter finds an existing T in the scene
 * or creates one on a new persistent GameObject, and Awake destroys any later duplicate.
 */
using UnityEngine;

namespace Engine.Platforms.Unity {
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;
	public static T instance
	{
		get
		{
			if (null == SingletonBehaviour<T>._instance) {
				SingletonBehaviour<T>._instance = (T)FindObjectOfType (typeof(T));
				if (null == SingletonBehaviour<T>._instance) {
					Debug.Log ("auto create missing singleton behaviour : " + typeof(T).ToString ());
					var singleton_object = new GameObject (typeof(T).ToString ());
					DontDestroyOnLoad (singleton_object);
					SingletonBehaviour<T>._instance = singleton_object.AddComponent<T> ();
				}
			}
			return SingletonBehaviour<T>._instance;
		}
	}
	/// <summary>
	/// Subclasses put their setup in OnAwake, which runs only for the surviving instance, because a
	/// duplicate's whole GameObject is destroyed first.
	/// </summary>
	void Awake() {
		if (null != SingletonBehaviour<T>._instance && this != SingletonBehaviour<T>._instance) {
			DestroyImmediate (this.gameObject);
			Debug.Log ("duplicated singleton behaviour : " + SingletonBehaviour<T>._instance.name);
			return;
		}

		SingletonBehaviour<T>._instance = this as T;
		// DontDestroyOnLoad works only on root objects, so a child singleton lives as long as its
		// parent.
		if (null == this.gameObject.transform.parent) {
			DontDestroyOnLoad (this.gameObject);
		}
		OnAwake ();
	}

	protected virtual void OnAwake() {}
}
}
