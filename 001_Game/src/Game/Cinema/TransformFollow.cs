/*
 * Copies a target's world position and rotation onto this object in every late update; for a
 * skinned mesh the target is its root bone. Set applies the copy immediately.
 */
using UnityEngine;

namespace Game.Cinema
{
	[ExecuteInEditMode]
	public class TransformFollow : MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private Transform _parent;
	
		public void Set(Transform p)
		{
			SkinnedMeshRenderer ren = p.GetComponent<SkinnedMeshRenderer>();
			if (null != ren)
			{
				_parent = ren.rootBone;
			}
			else
			{
				_parent = p;
			}

			LateUpdate();
		}
	
		void LateUpdate()
		{
			transform.position = _parent.position;
			transform.rotation = _parent.rotation;
		}
	}
}
