// Stand-in for UnityEngine.MonoBehaviour: lifecycle flags and coroutines run by the headless player loop.
using System.Collections;
using UnityEngine.Headless;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_EnableCalled, m_Started;
		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value) =>
			PlayerLoop.StartCoroutine(this, Messages.Call(this, methodName, value, value != null, true) as IEnumerator, methodName);
		public void StopCoroutine(IEnumerator routine) => PlayerLoop.StopCoroutines(this, c => c.m_Root == routine);
		public void StopCoroutine(Coroutine routine) => PlayerLoop.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => PlayerLoop.StopCoroutines(this, c => c.m_Method == methodName);
		public void StopAllCoroutines() => PlayerLoop.StopCoroutines(this, c => true);
		public static void print(object message) => Debug.Log(message);
	}
}
