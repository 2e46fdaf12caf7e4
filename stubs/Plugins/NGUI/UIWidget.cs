// Stands in for NGUI's rectangles and widgets (UIRect, UIWidget, sprites, textures, labels, atlases): state only, no drawing.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }
	// NGUI's final alpha: its own times its parent rect's (a widget's, a panel's), as it is drawn
	public float finalAlpha { get { var p = parent; return p != null ? p.finalAlpha * alpha : alpha; } }
	public UIRect parent { get { var p = transform.parent; return p != null ? p.GetComponentInParent<UIRect>() : null; } }
	public void UpdateAnchors() { }
	public void ResetAnchors() { }
	public void ResetAndUpdateAnchors() { ResetAnchors(); UpdateAnchors(); }
}

public class UIWidget : UIRect
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void PlaceholderType() { UnityEngine.Headless.Placeholders.Concrete[typeof(UIWidget)] = typeof(UISprite); }

	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	public bool autoResizeBoxCollider;
	public Vector4 drawRegion = new Vector4(0f, 0f, 1f, 1f);
	protected bool mChanged = true;

	public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; mChanged = true; } } }
	public override float alpha { get { return mColor.a; } set { var c = mColor; c.a = value; color = c; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public bool isVisible { get { return finalAlpha > 0.001f && enabled && gameObject.activeInHierarchy; } }
	public int width { get { return mWidth; } set { SetDimensions(Mathf.Max(value, 2), mHeight); } }
	public int height { get { return mHeight; } set { SetDimensions(mWidth, Mathf.Max(value, 2)); } }
	public Vector2 pivotOffset { get { return GetPivotOffset(mPivot); } }
	public virtual Material material { get; set; }
	public virtual Texture mainTexture { get { return material != null ? material.mainTexture : null; } set { } }

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			var before = GetPivotOffset(mPivot);
			mPivot = value;
			var after = GetPivotOffset(value);
			var t = transform;
			var s = t.localScale;
			t.localPosition += new Vector3((after.x - before.x) * mWidth * s.x, (after.y - before.y) * mHeight * s.y, 0f);
			mChanged = true;
		}
	}

	public static Vector2 GetPivotOffset(Pivot pv)
	{
		var v = Vector2.zero;
		if (pv == Pivot.Top || pv == Pivot.Center || pv == Pivot.Bottom) v.x = 0.5f;
		else if (pv == Pivot.TopRight || pv == Pivot.Right || pv == Pivot.BottomRight) v.x = 1f;
		if (pv == Pivot.Left || pv == Pivot.Center || pv == Pivot.Right) v.y = 0.5f;
		else if (pv == Pivot.TopLeft || pv == Pivot.Top || pv == Pivot.TopRight) v.y = 1f;
		return v;
	}

	public void SetDimensions(int w, int h)
	{
		if (mWidth == w && mHeight == h) return;
		mWidth = w;
		mHeight = h;
		mChanged = true;
		if (autoResizeBoxCollider) ResizeCollider();
	}

	public void MarkAsChanged() { mChanged = true; }
	public void SetDirty() { mChanged = true; }
	public void Invalidate(bool includeChildren) { mChanged = true; }
	public void ResizeCollider() { NGUITools.UpdateWidgetCollider(gameObject); }

	public virtual void MakePixelPerfect()
	{
		var p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum AdvancedType { Invisible, Sliced, Tiled }

	public Type type = Type.Simple;
	public bool invert;
	public AdvancedType rightType = AdvancedType.Sliced;
	float mFillAmount = 1f;
	public float fillAmount { get { return mFillAmount; } set { float v = Mathf.Clamp01(value); if (mFillAmount != v) { mFillAmount = v; mChanged = true; } } }
}

public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public Material spriteMaterial;

	public UISpriteData GetSprite(string name)
	{
		if (spriteList.Count == 0) return new UISpriteData { name = name ?? "" }; // an atlas without its shipped sprite list answers blank sprites
		if (string.IsNullOrEmpty(name)) return null;
		foreach (var s in spriteList) if (s != null && s.name == name) return s;
		return null;
	}
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	public UIAtlas atlas { get { return mAtlas != null ? mAtlas : (mAtlas = new GameObject("atlas").AddComponent<UIAtlas>()); } set { mAtlas = value; mChanged = true; } }
	public string spriteName { get { return mSpriteName; } set { if (mSpriteName != value) { mSpriteName = value; mChanged = true; } } }
	public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } set { } }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	public override Texture mainTexture { get { return mTexture != null ? mTexture : mMat != null ? mMat.mainTexture : null; } set { mTexture = value; mChanged = true; } }
	public override Material material { get { return mMat; } set { mMat = value; mChanged = true; } }
	public Rect uvRect { get { return mRect; } set { mRect = value; mChanged = true; } }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		var tex = mainTexture;
		if (tex != null) SetDimensions(Mathf.Max(2, Mathf.RoundToInt(tex.width * mRect.width)), Mathf.Max(2, Mathf.RoundToInt(tex.height * mRect.height)));
	}
}

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] Sprite mSprite;
	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; mChanged = true; } }
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	public int spacingX, spacingY;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
	public Color effectColor = Color.black;

	public string text { get { return mText; } set { var v = value ?? ""; if (mText != v) { mText = v; mChanged = true; } } }
	public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Clamp(value, 0, 256); mChanged = true; } }
}
