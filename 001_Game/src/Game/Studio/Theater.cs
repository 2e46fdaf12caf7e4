using System;
using UnityEngine;
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity.Asset;

namespace Game.Studio
{
	/// <summary>
	/// theater
	/// </summary>
	public class Theater : Entity
	{
		/// <summary>
		/// Only the most recently loaded theater is kept here; Load replaces it.
		/// </summary>
		private static Theater _entity;
		private string _assetName;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="_go"></param>
		public Theater(string asset_name, GameObject _go)
			: base(_go)
		{
			_assetName = asset_name;

			// The camera is fitted before the object is hidden, and fitted again on Show, since
			// the main camera may have moved in between.
			CameraLayoutFit();
			Hide();
		}

		/// <summary>
		/// 準備
		/// </summary>
		/// <param name="asset_name"></param>
		/// <param name="onprepare"></param>
		public static void Prepare(string asset_name, Action<IAsset> onprepare)
		{
			AssetPool.instance.Load(asset_name, obj =>
			{
				onprepare?.Invoke(obj);
			});
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		/// <param name="asset_name"></param>
		/// <param name="onload"></param>
		public static void Load(string asset_name, Action<Theater> onload)
		{
			AssetPool.instance.Fetch(asset_name, (obj) =>
			{
				// Fetch is expected to deliver an asset already loaded by Prepare, with an entry
				// keyed by asset_name.
				var go = GameObject.Instantiate(obj.assets[asset_name] as GameObject);
				_entity = new Theater(asset_name, go);
				onload(_entity);
			});
		}
		/// <summary>
		/// 削除
		/// </summary>
		public static void Unload(string asset_name)
		{
			AssetPool.instance.Unload(asset_name);
		}
		/// <summary>
		/// 取得
		/// </summary>
		/// <returns></returns>
		public static Theater Fetch()
		{
			// A destroyed Unity object compares equal to null, so a stale reference returns null
			// here instead of a dead theater.
			if (_entity != null && null == _entity.gameObject)
				return null;

			return _entity;
		}

		/// <summary>
		/// カメラレイアウト調整
		/// </summary>
		public void CameraLayoutFit()
		{
			// The scene must contain a child named "_cameraAnchor". Its local X rotation is used
			// as the field of view, not as a rotation.
			var trans = _go.transform.Find("_cameraAnchor");
			var cam = Singleton<CameraResourceFactory>.instance.Get(CameraName.Main);
			var camera = new CameraManipulator(cam);

			camera.Focus(_go.transform.localPosition, trans.transform.position, 0.0f, 0.0f, Ease.Linear);
			camera.FOV(trans.transform.localRotation.eulerAngles.x, 0.0f, Ease.Linear);
		}

		/// <summary>
		/// 表示
		/// </summary>
		public override void Show()
		{
			CameraLayoutFit();
			_go.SetActive(true);
		}
		/// <summary>
		/// 非表示
		/// </summary>
		public override void Hide()
		{
			_go.SetActive(false);
		}
		/// <summary>
		/// モーション
		/// </summary>
		/// <param name="gameobject_name"></param>
		/// <param name="state_name"></param>
		/// <param name="normalized_time"></param>
		/// <param name="duration"></param>
		public void Motion(string gameobject_name, string state_name, float normalized_time = 0.0f, float duration = 0.0f)
		{
			if (false == animDictList.ContainsKey(gameobject_name))
				return;

			var clip = animDictList[gameobject_name].Find((obj) => obj.name == state_name);
			if (null == clip)
				return;

			if (0.0f >= duration)
			{
				duration = clip.length;
			}
			_animTaskDict[gameobject_name].speed = clip.length / duration;
			_animTaskDict[gameobject_name].Play(state_name, normalized_time);
		}

		public override void Destroy()
		{
			// The static reference, if it points to this instance, is cleared before the asset is
			// unloaded, so Fetch no longer returns this instance.
			if (ReferenceEquals(_entity, this))
				_entity = null;
			AssetPool.instance.Unload(_assetName);

			base.Destroy();
		}
	}
}
