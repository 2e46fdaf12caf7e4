/*
 * Keeps this object's BoxCollider sized to an NGUI widget's width and height, refitting every
 * frame and also in the editor.
 */
using UnityEngine;

namespace Engine.Platforms.Unity.Debugger
{
	/// <summary>
	///  Containerにアタッチして UIのWidgetに合わせて自動でColliderをリサイズするクラス
	/// </summary>
	[ExecuteInEditMode()]
	public class ResizeContainer : MonoBehaviour
	{
		[SerializeField]
		private UIWidget _target;
		
		/// <summary>
		/// 起動時sizeを合わせる
		/// </summary>
		void Awake()
		{
			// Falls back to a widget on the same object when none is assigned.
			if(null == _target)
				_target = GetComponent<UIWidget>();

			if(null != _target)
				Fix();
		}

		/// <summary>
		/// 起動時sizeを合わせる
		/// </summary>
		void Start()
		{
			Fix ();
		}

		/// <summary>
		/// 毎Frametargetに合わせる
		/// </summary>
		void Update()
		{
			Fix ();
		}

		/// <summary>
		/// 自分のcolliderサイズをtargetに合わせて修正
		/// </summary>
		private void Fix()
		{
			BoxCollider col = GetComponent<BoxCollider>();

			if(null != col)
			{
				col.size = new Vector3 (_target.width, 
				                       _target.height,
				                       1);
				var vec = Vector3.zero;

				// For a top-left pivot the centre moves down by half the height plus the widget's
				// local y, e.g. height 200 at y 0 gives centre y -100. Other pivots keep the
				// centre at zero.
				if(_target.pivot == UIWidget.Pivot.TopLeft)
				{
					vec += new Vector3(0, - col.size.y / 2 + _target.transform.localPosition.y, 0);
				}

				col.center = vec;
			}
		}
	}
}
