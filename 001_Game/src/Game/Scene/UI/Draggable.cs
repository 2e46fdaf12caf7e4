/*
 * Each frame, resizes this object's BoxCollider to the widget's width and to the taller of the
 * scroll panel and the widget, with its top edge at the widget's local y. The collider is fetched
 * in Start, so the object needs a BoxCollider.
 */
using UnityEngine;

namespace Game.Scene.UI
{
	public class Draggable : MonoBehaviour
	{
		[SerializeField] UIWidget _widget;
		[SerializeField] UIPanel _scroll;

		BoxCollider _collider;

		void Start () 
		{
			_collider = GetComponent<BoxCollider> ();
		}

		void Update () 
		{
			float height = (_scroll.height > _widget.height) ? _scroll.height : _widget.height;
			_collider.size = new Vector3 (_widget.width, height, 1);
			_collider.center = new Vector3 (0, -_collider.size.y/2 + _widget.transform.localPosition.y, 0);
		}
	}
}
