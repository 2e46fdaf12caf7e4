// Start-up of the standalone model and skill viewers: the masters the game loads at boot, then a stage background.
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity.Asset;
using Game.Model;
using Game.Studio;
using UnityEngine;

namespace Game.MasterLegacy
{
	public static class ViewerBootstrap
	{
		public static string status = "not started";
		public static bool loaded;

		public static void GameInitialize(TaskExecutor te)
		{
			loaded = false;
			status = "initializing";
			Singleton<ContentsManager>.instance.Initialize(te);
			Singleton<AssetPool>.instance.RegistExecutor(te);
			Singleton<AssetPool>.instance.SetBundleUrl(Constants.assetURL);
		}

		/// <summary>
		/// Loads the built-in legacy masters (floors, motions, effects) that actors and effects read.
		/// </summary>
		public static IEnumerator BuiltLoad(TaskExecutor te)
		{
			status = "loading masters";
			yield return Singleton<MasterHolder>.instance.LoadMasters();
			status = "signing in";
			yield return Singleton<global::Test.SyokikaManager>.instance.SignIn();
			yield return Singleton<global::Test.SyokikaManager>.instance.GetMaster();
			status = "ready";
			loaded = true;
		}

		/// <summary>
		/// Loads stage_{id} the way a quest does and waits until its background is built.
		/// </summary>
		public static IEnumerator LoadStage(string id)
		{
			status = "loading stage " + id;
			var req = new AssetRequester();
			req.Add("stage_" + id);
			yield return req.Request();
			var model = new StageDataModel();
			model.BuildFromJson((AssetPool.instance.Fetch("stage_" + id).assets["description"] as TextAsset).text);
			bool done = false;
			Background.Load(model.mapBundleName, model.skyboxMaterialName, (float)model.height, model.mapList, model.propsList, bg => done = true);
			while (!done)
				yield return null;
			status = "ready";
		}
	}
}
