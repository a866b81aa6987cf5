// Stand-in for the iTween animation library: each tween is a component on its target that moves,
// scales or interpolates a value over Time, eases it, and calls its onupdate and oncomplete
// methods by message.
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each tween is a component that Launch adds to the target; Update moves it every frame, easing
/// between from and to, applying the value and sending onupdate, then oncomplete at the end. This
/// stub ignores keys such as speed, looptype and onstart, which iTween supports, so a tween here
/// never loops.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInSine, easeOutSine, easeInOutSine, easeInCubic, easeOutCubic, easeInOutCubic, easeInExpo, easeOutExpo, easeInOutExpo }

	string type;
	Hashtable args;
	float elapsed;
	object from, to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[((string)args[i]).ToLowerInvariant()] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "moveto", args); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, "movefrom", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scaleto", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "valueto", args); }

	public static int Count(GameObject target) { return target.GetComponents<iTween>().Count(t => !t.destroyed); }

	public static void Stop(GameObject target) { foreach (iTween t in target.GetComponents<iTween>()) Destroy(t); }

	/// <summary>Stops the tweens whose kind ("ValueTo", "move", ...) starts with the given name.</summary>
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.type.StartsWith(type.ToLowerInvariant())) Destroy(t);
	}

	static void Launch(GameObject target, string type, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.args = args;
		bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
		Transform tr = target.transform;
		if (type == "valueto") { t.from = args["from"]; t.to = args["to"]; return; }
		Vector3 current = type == "scaleto" ? tr.localScale : local ? tr.localPosition : tr.position;
		Vector3 goal = current;
		object v = args.ContainsKey(type == "scaleto" ? "scale" : "position") ? args[type == "scaleto" ? "scale" : "position"] : null;
		if (v is Vector3) goal = (Vector3)v;
		else if (v is Transform) goal = type == "scaleto" ? ((Transform)v).localScale : ((Transform)v).position;
		if (args.ContainsKey("x")) goal.x = System.Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) goal.y = System.Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) goal.z = System.Convert.ToSingle(args["z"]);
		if (type == "movefrom") { t.from = goal; t.to = current; t.Apply(goal); }
		else { t.from = current; t.to = goal; }
	}

	float Arg(string key, float fallback) { return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : fallback; }

	void Apply(Vector3 v)
	{
		bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
		if (type == "scaleto") transform.localScale = v;
		else if (local) transform.localPosition = v;
		else transform.position = v;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float delay = Arg("delay", 0f), time = Arg("time", 1f);
		if (elapsed < delay) return;
		float t = time <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / time);
		float e = Ease(args.ContainsKey("easetype") ? args["easetype"].ToString() : "easeOutExpo", t);
		object value;
		if (from is Vector3) { value = (Vector3)from + ((Vector3)to - (Vector3)from) * e; if (type != "valueto") Apply((Vector3)value); }
		else value = System.Convert.ToSingle(from) + (System.Convert.ToSingle(to) - System.Convert.ToSingle(from)) * e;
		Call("onupdate", value);
		if (t < 1f) return;
		Destroy(this);
		Call("oncomplete", args.ContainsKey("oncompleteparams") ? args["oncompleteparams"] : null);
	}

	void Call(string key, object value)
	{
		if (!args.ContainsKey(key)) return;
		GameObject target = args.ContainsKey(key + "target") ? (GameObject)args[key + "target"] : gameObject;
		if (value == null) target.SendMessage((string)args[key], SendMessageOptions.DontRequireReceiver);
		else target.SendMessage((string)args[key], value, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(string name, float t)
	{
		switch (name)
		{
			case "easeInSine": return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case "easeOutSine": return Mathf.Sin(t * Mathf.PI / 2f);
			case "easeInOutSine": return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
			case "easeInCubic": return t * t * t;
			case "easeOutCubic": return 1f - Mathf.Pow(1f - t, 3f);
			case "easeInOutCubic": return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
			case "easeInExpo": return t == 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
			case "easeOutExpo": return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case "easeInOutExpo": return t == 0f || t == 1f ? t : t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
			// Here any ease name other than the nine above gives linear motion, while iTween also
			// has curves such as spring, bounce and elastic.
			default: return t;
		}
	}
}
