/*
 * Gets the main camera resource and parents its root under this object. It wraps the resource in a
 * CameraManipulator, which Update steps through a task executor. A never-ending coroutine issues
 * random Focus calls, and OnGUI prints the current mode string.
 */
using UnityEngine;
using DG.Tweening;

using Engine.Common;
using Game.Studio;

namespace Test
{
	/// <summary>
	/// Camera manipurator test.
	/// </summary>
	public class CameraManipuratorTest : MonoBehaviour
	{
		private CameraManipulator cm = null;

		private TaskExecutor te = null;

		private string mode = string.Empty;

		private void Start()
		{
			te = new TaskExecutor();

			//カメラリソース取得
			var camera = Singleton<CameraResourceFactory>.instance.Get(CameraName.Main, this.gameObject);
			//リソースからCameraManipulatorを作成
			camera.root.transform.parent = this.transform;
			cm = new CameraManipulator(camera);
			te.AddTask(cm);

			StartCoroutine(FocusAtRandom());
		}

		private void OnGUI()
		{
			GUIStyle modeText = new GUIStyle();
			modeText.fontSize = 30;
			GUI.Label(new Rect(10, 10, Screen.width - 20, 100), mode, modeText);
		}

		private void Update()
		{
			//実行
			te.Execute();
		}

		private System.Collections.IEnumerator FocusAtRandom()
		{
			//パラメーターがランダムに移行するためのタイミング用
			float swt = Random.Range(1.0f, 2.0f);

			while (true)
			{
				mode = "Focus(被写体とカメラの位置指定)";
				Vector3 t = new Vector3(Random.Range(-3.0f, 3.0f), 0f, Random.Range(-3.0f, 3.0f));
				float r = Random.Range(0f, Mathf.PI * 2f);
				float d = Random.Range(5f, 15f);
				// The camera point lies on a horizontal circle of radius d (5 to 15) at angle r
				// around the world origin, raised or lowered by up to 5.
				Vector3 p = new Vector3(d * Mathf.Cos(r), Random.Range(-5f, 5f), d * Mathf.Sin(r));
				float rt = Random.Range(-30f, 30f);

				cm.Focus(t, p, rt, swt, Ease.Linear);

				// Waits half a second past swt, the value just passed to Focus, before choosing a
				// new swt and new points.
				yield return new WaitForSeconds(swt + 0.5f);

				swt = Random.Range(1.0f, 2.0f);
			}
		}
	}
}
