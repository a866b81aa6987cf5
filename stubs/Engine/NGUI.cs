// Stand-in for the NGUI library (2.x API, global namespace): the widgets, input delivery and
// helpers that src calls, doing the state keeping and maths the app relies on. Nothing renders.
using System.Collections.Generic;
using UnityEngine;

/// <summary>NGUI's string table: reads the English strings file from the resources folder.</summary>
public class Localization : MonoBehaviour
{
	internal static Localization current;
	Dictionary<string, string> strings = new Dictionary<string, string>();

	public static Localization instance
	{
		get
		{
			if (current == null)
			{
				GameObject go = new GameObject("Localization");
				DontDestroyOnLoad(go);
				current = go.AddComponent<Localization>();
				TextAsset asset = (TextAsset)Resources.Load("English", typeof(TextAsset));
				if (asset != null) current.Load(asset.text);
			}
			return current;
		}
	}

	void Load(string text)
	{
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (line.StartsWith("//") || eq < 1) continue;
			strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	/// <summary>The key itself where no string is known, as NGUI does.</summary>
	public string Get(string key)
	{
		string value;
		return key != null && strings.TryGetValue(key, out value) ? value : key;
	}
}

/// <summary>Base of the drawn widgets: colour, alpha, pivot and depth are kept, nothing is drawn.</summary>
public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public virtual void MakePixelPerfect() { }

	/// <summary>Size in the widget's own units; its transform's scale gives the size on screen.</summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// <summary>Where the pivot sits in the widget: (0,0) bottom left to (1,1) top right.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2(p % 3 * 0.5f, 1f - p / 3 * 0.5f);
		}
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public int lineWidth;
	public int lineHeight;
	public int maxLineCount;
	public bool password;
	public bool multiLine = true;

	public string text { get { return mText; } set { mText = value ?? ""; } }

	/// <summary>Printed size in font units: about half an em a character, one a line.</summary>
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			float width = 0f;
			foreach (string line in lines) width = Mathf.Max(width, line.Length * 0.5f);
			if (lineWidth > 0 && transform.localScale.x > 0f) width = Mathf.Min(width, lineWidth / transform.localScale.x);
			return new Vector2(Mathf.Max(width, 0.5f), lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";
	public UIAtlas atlas;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement;
	public Material spriteMaterial { get { return null; } }
	public Texture texture { get { return null; } }
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}

/// <summary>
/// A text field: typed text (OnInput) goes into text and shows on the label; "\n" submits, sending
/// functionName with the text to eventReceiver; "\b" deletes the last character.
/// </summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int maxChars;
	public string caratChar = "|";
	public bool isPassword;
	public bool autoCorrect;
	public Color activeColor = Color.white;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	[SerializeField] string mText = "";
	string mDefaultText;

	public string defaultText { get { Init(); return mDefaultText; } }

	public string text
	{
		get { return mText; }
		set { Init(); mText = value ?? ""; UpdateLabel(); }
	}

	public bool selected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (selected) UICamera.selectedObject = null;
		}
	}

	void Init()
	{
		if (mDefaultText == null) mDefaultText = label != null ? label.text : "";
	}

	void Awake() { Init(); }

	void OnSelect(bool isSelected) { Init(); UpdateLabel(); }

	void OnInput(string input)
	{
		if (!selected) return;
		foreach (char c in input)
		{
			if (c == '\b') { if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1); }
			else if (c == '\n' || c == '\r')
			{
				selected = false;
				(eventReceiver != null ? eventReceiver : gameObject).SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
				return;
			}
			else if (maxChars <= 0 || mText.Length < maxChars) mText += c;
		}
		UpdateLabel();
		SendMessage("OnInputChanged", this, SendMessageOptions.DontRequireReceiver);
	}

	void UpdateLabel()
	{
		if (label == null) return;
		if (mText == "" && !selected) { label.text = mDefaultText; return; }
		label.text = (isPassword ? new string('*', mText.Length) : mText) + (selected ? caratChar : "");
	}
}

/// <summary>Handlers of the messages UICamera delivers to one object.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void FloatDelegate(GameObject go, float delta);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void StringDelegate(GameObject go, string text);

	public object parameter;
	public VoidDelegate onSubmit;
	public VoidDelegate onClick;
	public VoidDelegate onDoubleClick;
	public BoolDelegate onHover;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public FloatDelegate onScroll;
	public VectorDelegate onDrag;
	public StringDelegate onInput;

	void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnScroll(float delta) { if (onScroll != null) onScroll(gameObject, delta); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnInput(string text) { if (onInput != null) onInput(gameObject, text); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

/// <summary>
/// The UI camera: delivers touches and typing to the touched object as NGUI's messages. The player
/// calls Click, Type and Drag for its commands.
/// </summary>
public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> cameras = new List<UICamera>();
	static GameObject mSelected;

	public static GameObject hoveredObject;

	/// <summary>The touch being delivered: where it is and how far it moved this frame.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
	}

	public static MouseOrTouch currentTouch = new MouseOrTouch();

	public static Camera mainCamera
	{
		get
		{
			cameras.RemoveAll(c => c == null);
			return cameras.Count > 0 ? cameras[0].GetComponent<Camera>() : null;
		}
	}

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static UICamera FindCameraForLayer(int layer)
	{
		cameras.RemoveAll(c => c == null);
		return cameras.Find(c => c.gameObject.layer == layer) ?? (cameras.Count > 0 ? cameras[0] : null);
	}

	void Awake() { cameras.Add(this); }
	void OnDestroy() { cameras.Remove(this); }

	/// <summary>True when a touch can reach the object: it is shown and has an enabled collider.</summary>
	public static bool IsTouchable(GameObject go)
	{
		return go != null && go.activeInHierarchy && go.collider != null && go.collider.enabled;
	}

	public static void Click(GameObject go)
	{
		hoveredObject = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		selectedObject = go;
		if (go == null) return;
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (go != null) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	public static void Type(GameObject go, string text)
	{
		selectedObject = go;
		go.SendMessage("OnInput", text, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Presses the object, drags it by the delta in screen pixels, and releases it.</summary>
	public static void Drag(GameObject go, Vector2 delta)
	{
		hoveredObject = go;
		currentTouch = new MouseOrTouch { current = go, delta = delta, totalDelta = delta };
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	internal static void Reset() { cameras.Clear(); mSelected = null; hoveredObject = null; currentTouch = new MouseOrTouch(); }
}

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent, at its origin, in its layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>A box collider around the object's widgets.</summary>
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	/// <summary>The camera on an object of that layer; the main camera when none is.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		foreach (GameObject go in EngineHost.SceneObjects())
			if (go.layer == layer && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
		return Camera.main;
	}

	public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }
	public static void SetActive(GameObject go, bool state) { if (go) go.SetActive(state); }

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static int RandomRange(int min, int max) { return min == max ? min : UnityEngine.Random.Range(min, max + 1); }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 800;
	public bool automatic;
}

/// <summary>The widget bounds maths: the corners of every widget under a transform, in another's space.</summary>
public static class NGUIMath
{
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans) { return Calculate(trans, null); }
	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return Calculate(trans, trans); }
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child) { return Calculate(child, root); }

	static Bounds Calculate(Transform content, Transform space)
	{
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			Vector2 size = w.relativeSize, offset = w.pivotOffset;
			for (int i = 0; i < 4; i++)
			{
				Vector3 corner = new Vector3(((i & 1) - offset.x) * size.x, ((i >> 1) - offset.y) * size.y, 0f);
				Vector3 p = w.transform.TransformPoint(corner);
				if (space != null) p = space.InverseTransformPoint(p);
				if (!any) { b = new Bounds(p, Vector3.zero); any = true; } else b.Encapsulate(p);
			}
		}
		return b;
	}
}

public class IgnoreTimeScale : MonoBehaviour { }

/// <summary>A clipped area: its clip range is a centre and a size, in the panel's own space.</summary>
public class UIPanel : MonoBehaviour
{
	public enum Clipping { None, HardClip, AlphaClip, SoftClip }

	public float alpha = 1f;
	public Clipping clipping;
	public Vector4 clipRange;
	public Vector2 clipSoftness;
	public Matrix4x4 worldToLocal = Matrix4x4.identity;
}

/// <summary>
/// Scrolls its content: a move shifts the content one way and the clip range the other, so the
/// clipped window stays where it is on screen.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : IgnoreTimeScale
{
	public Vector3 scale = new Vector3(1f, 1f, 0f);
	public Vector2 relativePositionOnReset = Vector2.zero;
	bool mPressed;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	public bool shouldMoveHorizontally { get { return bounds.size.x + panel.clipSoftness.x * 2f > panel.clipRange.z; } }
	public bool shouldMoveVertically { get { return bounds.size.y + panel.clipSoftness.y * 2f > panel.clipRange.w; } }

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
	}

	/// <summary>
	/// Shows the content's left (0) to right (1) and top (0) to bottom (1) edge, as relativePositionOnReset asks.
	/// </summary>
	public void ResetPosition()
	{
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		float x = scale.x == 0f ? cr.x : Mathf.Lerp(b.min.x + hx, b.max.x - hx, relativePositionOnReset.x);
		float y = scale.y == 0f ? cr.y : Mathf.Lerp(b.max.y - hy, b.min.y + hy, relativePositionOnReset.y);
		MoveRelative(new Vector3(cr.x - x, cr.y - y, 0f));
	}

	/// <summary>A press; its release recentres the panel on the child nearest its centre, if it has a UICenterOnChild.</summary>
	public void Press(bool pressed)
	{
		mPressed = pressed;
		if (!pressed) foreach (UICenterOnChild center in GetComponentsInChildren<UICenterOnChild>()) center.Recenter();
	}

	/// <summary>Moves by the current touch's delta on the axes the scale allows, while pressed.</summary>
	public void Drag()
	{
		if (!mPressed) return;
		Vector2 d = UICamera.currentTouch.delta;
		MoveRelative(new Vector3(d.x * scale.x, d.y * scale.y, 0f));
	}
}

/// <summary>Hands its object's presses and drags on to a draggable panel.</summary>
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	/// <summary>The panel it was given, or else the draggable panel among its parents.</summary>
	UIDraggablePanel Panel { get { return draggablePanel != null ? draggablePanel : (draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject)); } }

	void OnPress(bool pressed) { if (Panel != null) Panel.Press(pressed); }
	void OnDrag(Vector2 delta) { if (Panel != null) Panel.Drag(); }
}

/// <summary>Centres the draggable panel on the child nearest its centre.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject { get; private set; }

	public void Recenter()
	{
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag == null) return;
		Vector4 cr = drag.panel.clipRange;
		Vector3 center = drag.transform.TransformPoint(new Vector3(cr.x, cr.y, 0f));
		float best = float.MaxValue;
		centeredObject = null;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeInHierarchy) continue;
			float d = (child.position - center).sqrMagnitude;
			if (d < best) { best = d; centeredObject = child.gameObject; }
		}
		if (centeredObject == null) return;
		Vector3 offset = drag.transform.InverseTransformPoint(centeredObject.transform.position) - new Vector3(cr.x, cr.y, 0f);
		drag.MoveRelative(new Vector3(-offset.x * drag.scale.x, -offset.y * drag.scale.y, 0f));
	}
}

/// <summary>Lays its shown children out in cells, in rows or columns.</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(x * cellWidth, -y * cellHeight, child.localPosition.z);
			if (arrangement == Arrangement.Horizontal) { if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; } }
			else if (++y >= maxPerLine && maxPerLine > 0) { y = 0; ++x; }
		}
	}
}

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
}

/// <summary>A button; disabling it disables its collider, so touches no longer reach it.</summary>
public class UIButton : UIButtonColor
{
	public bool isEnabled
	{
		get { return collider == null || collider.enabled; }
		set { if (collider != null) collider.enabled = value; }
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string pressedSprite;
}

/// <summary>A toggle: a click flips it, and its check sprite shows the state.</summary>
public class UICheckbox : MonoBehaviour
{
	public UISprite checkSprite;
	[SerializeField] bool mChecked = true;

	public bool isChecked
	{
		get { return mChecked; }
		set { mChecked = value; if (checkSprite != null) checkSprite.alpha = value ? 1f : 0f; }
	}

	void OnClick() { isChecked = !isChecked; }
}

// ---- the inventory example ----

/// <summary>An item kind of a database: where it is worn and its level range.</summary>
[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket }

	public int id16;
	public string name;
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public GameObject attachment;
}

/// <summary>One item a player has: a kind of item at a quality and a level.</summary>
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	public int baseItemID;
	public InvBaseItem baseItem;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem bi) { baseItemID = id; baseItem = bi; }

	public string name { get { return baseItem == null ? null : quality + " " + baseItem.name; } }
}

/// <summary>Item kinds by id; an item id holds its database id in its high 16 bits.</summary>
public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> all = new List<InvDatabase>();

	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list { get { all.RemoveAll(d => d == null); return all.ToArray(); } }

	void OnEnable() { all.Add(this); }
	void OnDisable() { all.Remove(this); }

	public static InvBaseItem FindByID(int id32)
	{
		foreach (InvDatabase db in list)
			if (db.databaseID == id32 >> 16)
				return db.items.Find(i => i.id16 == (id32 & 0xFFFF));
		return null;
	}
}

/// <summary>What a character wears, one item a slot; a worn item's model goes on the slot's attachment point.</summary>
public class InvEquipment : MonoBehaviour
{
	readonly Dictionary<InvBaseItem.Slot, InvGameItem> worn = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	/// <summary>Puts the item on, returning the item it replaced.</summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (item != null && item.baseItem != null && item.baseItem.slot != slot) return item;
		InvGameItem old = GetItem(slot);
		worn[slot] = item;
		// The example's attachment points (InvAttachmentPoint, a script of the game) of that slot take the item's model.
		foreach (MonoBehaviour point in GetComponentsInChildren<MonoBehaviour>())
			if (point.GetType().Name == "InvAttachmentPoint" && (InvBaseItem.Slot)point.GetType().GetField("slot").GetValue(point) == slot)
				point.GetType().GetMethod("Attach").Invoke(point, new object[] { item != null && item.baseItem != null ? item.baseItem.attachment : null });
		return old;
	}

	public bool Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null || item.baseItem.slot == InvBaseItem.Slot.None) return false;
		Replace(item.baseItem.slot, item);
		return true;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		InvGameItem item;
		return worn.TryGetValue(slot, out item) ? item : null;
	}
}

/// <summary>A numbered store of items.</summary>
public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	readonly Dictionary<int, InvGameItem> items = new Dictionary<int, InvGameItem>();

	public InvGameItem GetItem(int slot)
	{
		InvGameItem item;
		return items.TryGetValue(slot, out item) ? item : null;
	}

	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= maxItemCount) return item;
		InvGameItem old = GetItem(slot);
		items[slot] = item;
		return old;
	}
}

/// <summary>
/// A slot on screen: its label names the item in it; a click picks that item up, or puts down the
/// item held, swapping it with the slot's.
/// </summary>
public abstract class UIItemSlot : MonoBehaviour
{
	public static InvGameItem heldItem;
	public UILabel label;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	void OnClick() { heldItem = Replace(heldItem); }

	void Update()
	{
		if (label != null) label.text = observedItem == null ? "" : observedItem.name;
	}
}
