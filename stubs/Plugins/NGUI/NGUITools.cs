// Stands in for NGUI's NGUITools helpers and Localization: hierarchy helpers, collider sizing, the language setting.
using UnityEngine;

public static class NGUITools
{
	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			var child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	public static void DestroyChildren(this Transform t)
	{
		// Always defers destruction; NGUI uses DestroyImmediate when the application is not
		// playing.
		while (t.childCount != 0)
		{
			var child = t.GetChild(0);
			child.SetParent(null);
			Object.Destroy(child.gameObject);
		}
	}

	public static bool GetActive(this GameObject go) { return go != null && go.activeInHierarchy; }

	public static void UpdateWidgetCollider(GameObject go)
	{
		if (go == null) return;
		var box = go.GetComponent<BoxCollider>();
		var w = go.GetComponent<UIWidget>();
		if (box == null || w == null) return;
		var po = w.pivotOffset;
		box.center = new Vector3((0.5f - po.x) * w.width, (0.5f - po.y) * w.height, box.center.z);
		box.size = new Vector3(w.width, w.height, box.size.z);
	}

	public static UIPanel CreateUI(Transform parent, bool advanced3D, int layer)
	{
		var panel = parent != null ? parent.GetComponentInParent<UIPanel>() : null;
		if (panel != null) return panel;
		var go = new GameObject("UI Root");
		go.layer = layer;
		if (parent != null) go.transform.SetParent(parent, false);
		go.AddComponent<UIRoot>();
		return go.AddComponent<UIPanel>();
	}
}

public static class Localization
{
	public static string[] knownLanguages;
	static string mLanguage = "English";

	public static string language
	{
		get { return mLanguage; }
		set { if (!string.IsNullOrEmpty(value)) mLanguage = value; }
	}
}
