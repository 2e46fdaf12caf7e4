// Stands in for NGUI's event system (UICamera, UIEventListener, UIButton) and input widgets (toggle, input, progress bar, slider, popup list).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject current, pressed, dragged;
	}

	public static List<UICamera> list = new List<UICamera>();
	public static UICamera current;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static MouseOrTouch controller = new MouseOrTouch();
	public static GameObject hoveredObject;
	static readonly MouseOrTouch mTouch = new MouseOrTouch();
	static int mNotifying;

	public bool allowMultiTouch = true;

	// An NGUI prefab's object that takes touches (OnPress, OnClick) holds a collider: the camera's raycast finds no other.
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	static void PlaceholderCollider() { UnityEngine.Headless.Placeholders.Companions.Add(TouchCollider); }

	static System.Type TouchCollider(System.Type t)
	{
		for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (var m in t.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				if (m.Name == "OnPress" || m.Name == "OnClick") return typeof(BoxCollider);
		return null;
	}
	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy || mNotifying > 10) return;
		var oldCam = current;
		var oldTouch = currentTouch;
		// NGUI's Notify only sends the message. Pointing current, currentTouch and hoveredObject
		// at go is this stub's own, and hoveredObject and the touch's objects stay set afterwards.
		if (current == null && list.Count > 0) current = list[0];
		if (current != null) currentCamera = current.cachedCamera;
		currentTouch = oldTouch ?? mTouch;
		currentTouch.current = go;
		if (funcName == "OnPress" && obj is bool down && down) currentTouch.pressed = currentTouch.dragged = go;
		hoveredObject = go;
		++mNotifying;
		try
		{
			if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			--mNotifying;
			current = oldCam;
			currentTouch = oldTouch;
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);

	public object parameter;
	public VoidDelegate onSubmit, onClick, onDoubleClick, onDragStart, onDragEnd;
	public BoolDelegate onHover, onPress, onSelect;
	public VectorDelegate onDrag;
	public ObjectDelegate onDrop;

	bool isColliderEnabled { get { var c = GetComponent<Collider>(); return c == null || c.enabled; } }

	void OnSubmit() { if (isColliderEnabled && onSubmit != null) onSubmit(gameObject); }
	void OnClick() { if (isColliderEnabled && onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (isColliderEnabled && onDoubleClick != null) onDoubleClick(gameObject); }
	void OnHover(bool isOver) { if (isColliderEnabled && onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (isColliderEnabled && onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (isColliderEnabled && onSelect != null) onSelect(gameObject, selected); }
	void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
	void OnDrop(GameObject go) { if (isColliderEnabled && onDrop != null) onDrop(gameObject, go); }

	public static UIEventListener Get(GameObject go)
	{
		var listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	protected State mState = State.Normal;
	public State state { get { return mState; } set { SetState(value, false); } }

	/// <summary>
	/// Only records the state; NGUI also tweens the target's color toward the color of that state.
	/// </summary>
	public virtual void SetState(State state, bool instant) { mState = state; }

	protected virtual void OnHover(bool isOver) { if (isActiveAndEnabled && mState != State.Disabled) SetState(isOver ? State.Hover : State.Normal, false); }
	protected virtual void OnPress(bool isPressed) { if (isActiveAndEnabled && mState != State.Disabled) SetState(isPressed ? State.Pressed : State.Normal, false); }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public virtual bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			var c = GetComponent<Collider>();
			// Without a collider this gives true; NGUI's gives false unless a 2D collider is
			// enabled.
			return c == null || c.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			var c = GetComponent<Collider>();
			if (c != null) c.enabled = value; else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try { EventDelegate.Execute(onClick); }
			finally { current = null; }
		}
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive = true;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set { if (!mStarted) startsActive = value; else Set(value); }
	}

	protected virtual void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	protected virtual void OnClick()
	{
		var c = GetComponent<Collider>();
		if (enabled && (c == null || c.enabled)) value = !value;
	}

	/// <summary>
	/// There are no toggle groups here: turning one on never turns off the others, as NGUI's group
	/// setting does.
	/// </summary>
	public void Set(bool state, bool notify = true)
	{
		if (!mStarted) { mIsActive = state; startsActive = state; return; }
		if (mIsActive == state) return;
		mIsActive = state;
		if (notify && current == null)
		{
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public bool submitOnUnselect;
	public Color activeTextColor = Color.white;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mValue = "";

	UILabel Label { get { if (label == null) label = GetComponentInChildren<UILabel>(); return label; } }

	public string value
	{
		get { return mValue; }
		set
		{
			var v = value ?? "";
			if (mValue == v) return;
			mValue = v;
			if (Label != null) Label.text = v;
			if (current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value) { if (selection != this) { var old = selection; selection = this; if (old != null) old.OnDeselected(); } }
			else if (selection == this) { selection = null; OnDeselected(); }
		}
	}

	void OnDeselected() { if (submitOnUnselect) Submit(); }

	public void RemoveFocus() { isSelected = false; }

	/// <summary>
	/// Nothing is saved here; NGUI's Submit also stores the value in PlayerPrefs under savedAs.
	/// </summary>
	public void Submit()
	{
		if (!gameObject.activeInHierarchy || current != null) return;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = null; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public static UIProgressBar current;
	public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; ForceUpdate(); } }
	public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }
	public FillDirection fillDirection { get { return mFill; } set { mFill = value; ForceUpdate(); } }
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;
	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { Set(value); }
	}

	public void Set(float input, bool notify = true)
	{
		float val = Mathf.Clamp01(input);
		if (mValue == val) return;
		mValue = val;
		if (notify && current == null)
		{
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
		ForceUpdate();
	}

	public virtual void ForceUpdate()
	{
		if (mFG == null) return;
		float v = value;
		if (mFG is UIBasicSprite sp && sp.type == UIBasicSprite.Type.Filled)
		{
			sp.fillAmount = v;
			sp.invert = mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom;
		}
		else if (mFill == FillDirection.LeftToRight) mFG.drawRegion = new Vector4(0f, 0f, v, 1f);
		else if (mFill == FillDirection.RightToLeft) mFG.drawRegion = new Vector4(1f - v, 0f, 1f, 1f);
		else if (mFill == FillDirection.BottomToTop) mFG.drawRegion = new Vector4(0f, 0f, 1f, v);
		else mFG.drawRegion = new Vector4(0f, 1f - v, 1f, 1f);
	}
}

public class UISlider : UIProgressBar
{
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public List<object> itemData = new List<object>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (value == null || current == this) return;
			var old = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = old; }
		}
	}

	public void Clear() { items.Clear(); itemData.Clear(); }
	public void AddItem(string text) { AddItem(text, null); }
	public void AddItem(string text, object data) { items.Add(text); itemData.Add(data); }
}
