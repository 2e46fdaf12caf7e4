// Shared view offset of the map outlines, so outline quads stay visible above the tilted ground.
using UnityEngine;

namespace Game.Battle.Utility
{
	public static class MapOutlineRenderer
	{
		public static Vector3 viewOffset;
	}
}
