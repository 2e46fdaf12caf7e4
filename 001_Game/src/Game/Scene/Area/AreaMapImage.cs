/*
 * Loads an area's map background through an AssetImage, first unloading the current image when a
 * different area is requested; failures only log a warning.
 */
using System.Collections;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.Area
{
	public class AreaMapImage : MonoBehaviour
	{
		[SerializeField]
		private AssetImage _assetImage;

		private int _areaId;

		public IEnumerator LoadImage(int areaId)
		{
			if (_assetImage.loaded && _areaId != areaId) {
				_assetImage.Unload ();
			}
			_areaId = areaId;
			_assetImage.Initialize("area_" + _areaId, "map_area_bg_" + _areaId, "", "", OnComplete, OnFail);
			yield return _assetImage.Load();
		}

		private void OnComplete(Texture texture) {
			
		}

		private void OnFail() {
			Debug.LogWarning("エリアマップの読み込みに失敗しました" + _areaId);
		}
	}
}
