/*
 * Shows an area's flag image and a title label, fed from a user area proxy, a master area, or an
 * area spot.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using Master;
using Master.Entity;
using UnityEngine;

namespace Game.Scene.Area
{
	public class AreaTitleView : BaseBehaviour
	{
		[SerializeField]
		private AssetImage _flag = null;
		[SerializeField]
		private UILabel _name = null;

		private void Start()
		{
		}

		/// <summary>
		/// Null input is ignored and leaves the current flag and text in place; this overload just
		/// forwards the proxy's master area.
		/// </summary>
		public void UpdateData(UserAreaProxy areaProxy)
		{
			if (areaProxy == null) return;
			UpdateData(areaProxy.area);
		}

		public void UpdateData(Master.Entity.Area area)
		{
			if (area == null) return;
			_flag.Initialize(area.flagAssetBundleName, area.flagAssetName);
			StartCoroutine(_flag.Load());
			_name.text = area.name;
		}

		/// <summary>
		/// Uses the parent area's flag but the spot's flavor text as the title.
		/// </summary>
		public void UpdateData(AreaSpot areaSpot)
		{
			if (areaSpot == null) return;
			_flag.Initialize(areaSpot.Area.flagAssetBundleName, areaSpot.Area.flagAssetName);
			StartCoroutine(_flag.Load());
			_name.text = areaSpot.flavor;
		}
	}
}
