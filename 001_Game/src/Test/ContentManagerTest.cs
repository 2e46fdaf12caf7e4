/*
 * Awake registers a task executor with the asset pool and initializes the contents manager; Update
 * steps the executor so builds progress. A button requests an actor build. OnCreate spins the
 * built entity, then releases it and disposes the manager.
 */
using UnityEngine;
using DG.Tweening;

using Task = Engine.Common.ITask;
using Executor = Engine.Common.TaskExecutor;
using AssetPool = Engine.Platforms.Unity.Asset.AssetPool;
using Engine.Common;

using Studio = Game.Studio;

namespace Test
{
	/// <summary>
	/// Content manager test.
	/// </summary>
	public class ContentManagerTest : MonoBehaviour
	{
		private Executor te;
		private Game.Studio.IEntity en;

		private void Awake()
		{
			te = new Executor();
			var pool = Singleton<AssetPool>.instance;
			pool.RegistExecutor(te);
			Singleton<Studio.ContentsManager>.instance.Initialize(te);
		}

		private void OnGUI()
		{
			if(GUI.Button(new Rect(10, 100, 100, 100), "ACTOR"))
			{
				Singleton<Studio.ContentsManager>.instance.BuildActor("Test/MyBestActor", OnCreate);
			}
		}

		private void Update()
		{
			te.Execute();
		}

		private void OnCreate(Studio.IEntity entity)
		{
			en = entity;
			// Tweens the Y angle 0 to 360 over 1 second, looped 5 times for about 5 seconds,
			// before the release in OnComplete.
			DG.Tweening.DOTween.To((pNewValue) => en.transform.localRotation = Quaternion.Euler(0, pNewValue, 0), 0, 360, 1)
				.SetLoops(5)
				.OnComplete(() =>
				{
					Singleton<Studio.ContentsManager>.instance.Release(en);
					Singleton<Studio.ContentsManager>.instance.Dispose();
				});
		}
	}
}
