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

	internal static void Reset() { cameras.Clear(); mSelected = null; hoveredObject = null; }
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
