// Stands in for NGUI's UIPanel, UIRoot and UIGrid: panel state, root scaling math and real grid layout.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public int startingRenderQueue = 3000;
	public Vector2 clipSoftness = new Vector2(4f, 4f);
	public List<UIWidget> widgets = new List<UIWidget>();
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	bool mClipped;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	/// <summary>
	/// Setting it turns clipping on here; NGUI keeps clipping as a separate setting that this
	/// setter leaves alone.
	/// </summary>
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; mClipped = true; } }
	public float height { get { return GetViewSize().y; } }

	public Vector2 GetViewSize()
	{
		if (mClipped) return new Vector2(mClipRange.z, mClipRange.w);
		var root = GetComponentInParent<UIRoot>();
		if (root == null) return new Vector2(Screen.width, Screen.height);
		float h = root.activeHeight;
		return new Vector2(Screen.height > 0 ? h * Screen.width / Screen.height : h, h);
	}

	// NGUI: a point is seen where the panel is not transparent and, if it clips, inside its clip region
	public bool IsVisible(Vector3 worldPos)
	{
		if (mAlpha < 0.001f) return false;
		if (!mClipped) return true;
		var p = transform.InverseTransformPoint(worldPos);
		return Mathf.Abs(p.x - mClipRange.x) <= mClipRange.z * 0.5f && Mathf.Abs(p.y - mClipRange.y) <= mClipRange.w * 0.5f;
	}

	public void AddWidget(UIWidget w) { if (w != null && !widgets.Contains(w)) widgets.Add(w); }
	public void RemoveWidget(UIWidget w) { widgets.Remove(w); }
}

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public bool fitWidth;
	public bool fitHeight = true;

	/// <summary>
	/// Only NGUI's constrained height rule is applied. Its default flexible style is missing, and
	/// the root's scale is never set from this height.
	/// </summary>
	public int activeHeight
	{
		get
		{
			float sw = Screen.width, sh = Screen.height;
			if (sw <= 0f || sh <= 0f) return manualHeight;
			float aspect = sw / sh, initial = (float)manualWidth / manualHeight;
			int byWidth = Mathf.RoundToInt(manualWidth / aspect);
			if (fitWidth) return fitHeight ? (initial > aspect ? byWidth : manualHeight) : byWidth;
			return fitHeight ? manualHeight : (initial < aspect ? byWidth : manualHeight);
		}
	}

}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }

	public Arrangement arrangement = Arrangement.Horizontal;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive;

	protected virtual void Start() { Reposition(); enabled = false; }

	public List<Transform> GetChildList()
	{
		var t = transform;
		var list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			var c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		return list;
	}

	public virtual void Reposition()
	{
		var list = GetChildList();
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (var t in list)
		{
			var pos = t.localPosition;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, pos.z) : new Vector3(cellWidth * y, -cellHeight * x, pos.z);
			t.localPosition = pos;
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (pivot == UIWidget.Pivot.TopLeft) return;
		var po = UIWidget.GetPivotOffset(pivot);
		float fx, fy;
		if (arrangement == Arrangement.Horizontal) { fx = Mathf.Lerp(0f, maxX * cellWidth, po.x); fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y); }
		else { fx = Mathf.Lerp(0f, maxY * cellWidth, po.x); fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y); }
		foreach (var t in list)
		{
			var pos = t.localPosition;
			pos.x -= fx;
			pos.y -= fy;
			t.localPosition = pos;
		}
	}
}
