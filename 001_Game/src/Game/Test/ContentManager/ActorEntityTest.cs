/*
 * Drives one Studio.Actor built around a serialized game object. Awake adds it to a task executor
 * that Update steps every frame, and an on-screen button moves it toward a random point.
 */
using UnityEngine;

using Task = Engine.Common.ITask;
using Executor = Engine.Common.TaskExecutor;
using AssetPool = Engine.Platforms.Unity.Asset.AssetPool;
using Engine.Common;

using Studio = Game.Studio;

namespace Game.Test.ContentManager
{
	/// <summary>
	/// Actor entity test.
	/// </summary>
	public class ActorEntityTest : MonoBehaviour
	{
		private Executor _te;
		[SerializeField]
		private GameObject _actorObj;
		private Studio.Actor _actor;

		private void Awake()
		{
			_te = new Executor();
			_actor = new Studio.Actor(_actorObj, null, null, null, null);
			_te.AddTask(_actor);
		}

		private void OnGUI()
		{
			if(GUI.Button(new Rect(10, 10, 100, 100), "MoveTo"))
			{
				var tt = new Vector2(Random.Range(-3f, 3f), Random.Range(-3f, 3f));
				// The third argument grows with the target's distance from the origin. For
				// example, (3, 0) gives 1, and the farthest corner, (3, 3), gives about 4.24 / 3 ≈
				// 1.41.
				_actor.Position(tt.x, tt.y, tt.magnitude/3, true, DG.Tweening.Ease.Linear);
			}
		}

		private void Update()
		{
			_te.Execute();
		}
	}
}
