// Stand-in for the engine's player loop: scene loading through registered builders, the frame
// (Start, Update, Invoke, coroutines, LateUpdate, OnGUI, end of frame, destruction), Instantiate's copy of
// serialized fields, and what the device was asked (deviceLog). The player and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives scripts by reflection over shared static lists. LoadLevelNow runs a registered
	/// builder while it collects the scripts added, then wakes those still live and active. Frame
	/// advances time and hands over queued device answers, then calls Start once per awoken,
	/// enabled script before Update, due Invoke entries, ordinary coroutine steps, LateUpdate,
	/// OnGUI and end-of-frame coroutines. Objects queued for destruction are then torn down
	/// children first, with OnDisable and OnDestroy called and their invokes and coroutines
	/// cancelled, and a requested level is loaded last. Clone copies a GameObject tree, then
	/// rewrites serialized fields so that references into the copied tree point at the copies.
	/// </summary>
	internal interface IWaitable { bool isDone { get; } }

	public static class EngineHost
	{
		internal class Invocation { public MonoBehaviour owner; public string methodName; public float at, repeat; }

		internal static readonly List<GameObject> allObjects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static int creatingAssets;
		static List<MonoBehaviour> pendingAwake;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingLevel;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Each native alert, prompt, share or other device request, in order.</summary>
		public static readonly List<string> deviceLog = new List<string>();

		/// <summary>URL schemes of the apps installed on the device.</summary>
		public static readonly List<string> installedApps = new List<string>();

		/// <summary>Called after each scene load, with the scene's name.</summary>
		public static event Action<string> LevelLoaded;

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>GameObjects made inside this scope are prefabs: outside the scene, never woken.</summary>
		public static IDisposable Assets() { creatingAssets++; return new Scope(); }

		class Scope : IDisposable { public void Dispose() { creatingAssets--; } }

		/// <summary>DllImport("__Internal") reaches the device runtime: the stand-in library built from native/MonoGc.c.</summary>
		static EngineHost()
		{
			System.Runtime.Loader.AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) => name != "__Internal" ? IntPtr.Zero
				: System.Runtime.InteropServices.NativeLibrary.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "libmonogc.so"));
		}

		public static IEnumerable<GameObject> SceneObjects() { return allObjects.Where(go => go.live).ToList(); }

		public static void Reset()
		{
			allObjects.Clear(); destroyQueue.Clear(); deviceAnswers.Clear(); invokes.Clear(); coroutines.Clear(); deviceLog.Clear(); installedApps.Clear();
			scenes.Clear(); pendingLevel = null; pendingAwake = null; creatingAssets = 0; LevelLoaded = null;
			Time.Reset(); Application.Reset(); PlayerPrefs.Reset(); Localization.current = null; UICamera.Reset(); SignInService.facebook.Reset(); SignInService.netflix.Reset(); NotificationServices.Reset(); GUILayout.drawing.Clear(); GUILayout.EndFrame();
			Input.button = Input.down = Input.up = false;
		}

		/// <summary>Unloads the scene (all but the kept objects) and builds the named one.</summary>
		public static void LoadLevelNow(string name)
		{
			Action builder;
			if (!scenes.TryGetValue(name, out builder)) { Debug.LogError("Level '" + name + "' is not registered"); return; }
			foreach (GameObject go in SceneObjects()) if (go.transform.parent == null && !go.kept) DestroyNow(go);
			Application.loadedLevelName = name;
			pendingAwake = new List<MonoBehaviour>();
			try { builder(); }
			finally
			{
				List<MonoBehaviour> woken = pendingAwake;
				pendingAwake = null;
				foreach (MonoBehaviour mb in woken)
					if (mb.owner.live && !mb.destroyed && mb.owner.activeInHierarchy && !mb.awoken) Awake(mb);
			}
			if (LevelLoaded != null) LevelLoaded(name);
		}

		internal static void RequestLevel(string name) { pendingLevel = name; }

		/// <summary>What the device answers once the app has gone on: delivered at the next frame.</summary>
		internal static readonly List<Action> deviceAnswers = new List<Action>();

		/// <summary>Runs one frame of Time.deltaTime.</summary>
		public static void Frame()
		{
			Time.Advance();
			foreach (Action answer in deviceAnswers.ToList()) { deviceAnswers.Remove(answer); answer(); }
			foreach (MonoBehaviour mb in Running())
				if (!mb.started)
				{
					mb.started = true;
					MethodInfo start = FindMethod(mb.GetType(), "Start");
					if (start != null && start.ReturnType == typeof(IEnumerator)) mb.StartCoroutine("Start");
					else Call(mb, "Start", null, false);
				}
			foreach (MonoBehaviour mb in Running()) if (mb.started) Call(mb, "Update", null, false);
			foreach (Invocation inv in invokes.Where(i => i.at <= Time.time).ToList())
			{
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (inv.repeat > 0f) inv.at += inv.repeat; else invokes.Remove(inv);
				Call(inv.owner, inv.methodName, null, false);
			}
			RunCoroutines(false);
			foreach (MonoBehaviour mb in Running()) if (mb.started) Call(mb, "LateUpdate", null, false);
			foreach (MonoBehaviour mb in Running()) if (mb.started) Call(mb, "OnGUI", null, false);
			GUILayout.EndFrame();
			RunCoroutines(true);
			while (destroyQueue.Count > 0)
			{
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		/// <summary>The app losing (false) or regaining (true) the focus: OnApplicationFocus on every running script.</summary>
		public static void Focus(bool focus)
		{
			foreach (MonoBehaviour mb in Running()) Call(mb, "OnApplicationFocus", focus, false);
		}

		/// <summary>Runs frames for the given span of game time.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.deltaTime));
			for (int i = 0; i < frames; i++) Frame();
		}

		static List<MonoBehaviour> Running()
		{
			return SceneObjects().Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<MonoBehaviour>())
				.Where(mb => mb.awoken && mb.enabled && !mb.destroyed).ToList();
		}

		internal static void Added(MonoBehaviour mb)
		{
			if (pendingAwake != null) pendingAwake.Add(mb);
			else if (mb.owner.activeInHierarchy) Awake(mb);
		}

		static void Awake(MonoBehaviour mb)
		{
			mb.awoken = true;
			Call(mb, "Awake", null, false);
			if (mb.enabled && !mb.destroyed && mb.owner.activeInHierarchy) Call(mb, "OnEnable", null, false);
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (nowActive && !mb.awoken) { if (pendingAwake != null) pendingAwake.Add(mb); else Awake(mb); }
				else if (mb.awoken && mb.enabled) Call(mb, nowActive ? "OnEnable" : "OnDisable", null, false);
				if (!nowActive) foreach (Coroutine c in coroutines) if (c.owner == (object)mb) c.done = true;
			}
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
				go.destroyed = true;
				Transform parent = go.transform.parent;
				if (parent != null) parent.children.Remove(go.transform);
				allObjects.Remove(go);
				return;
			}
			Component comp = (Component)obj;
			DestroyComponent(comp, comp.owner.activeInHierarchy);
			comp.owner.components.Remove(comp);
		}

		static void DestroyComponent(Component c, bool active)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken && c.owner.live)
			{
				if (active && mb.enabled) Call(mb, "OnDisable", null, false);
				Call(mb, "OnDestroy", null, false);
			}
			c.destroyed = true;
			invokes.RemoveAll(i => i.owner == (object)c);
			foreach (Coroutine co in coroutines) if (co.owner == (object)c) co.done = true;
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a method by name, as the engine calls messages; exceptions are logged.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object value, bool passValue)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { value != null || !pt.IsValueType ? value : Activator.CreateInstance(pt) };
			}
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator && passValue) StartCoroutine(mb, (IEnumerator)result, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				Type t = types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
				if (t != null) return t;
			}
			return null;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e) { c.done = true; Debug.LogException(e); return; }
			object w = c.routine.Current;
			if (w is IEnumerator) w = StartCoroutine(c.owner, (IEnumerator)w, null);
			if (w is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)w).seconds;
			c.waitingFor = w;
			c.yieldedFrame = Time.frameCount;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || c.owner.destroyed) continue;
				object w = c.waitingFor;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= c.resumeAt;
				else if (w is Coroutine) ready = ((Coroutine)w).done;
				else if (w is IWaitable) ready = ((IWaitable)w).isDone;
				else ready = Time.frameCount > c.yieldedFrame;
				if (ready) Step(c);
			}
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent)
		{
			Component comp = original as Component;
			if (comp != null)
			{
				GameObject copyGo = (GameObject)Clone(comp.gameObject, parent);
				return copyGo.components[comp.gameObject.components.IndexOf(comp)];
			}
			GameObject source = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			// The parent argument is not passed on, so the copy is always made at the root, unlike
			// Unity's Instantiate(original, parent), which places the copy under that parent.
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			Transform st = source.transform, ct = copy.transform;
			ct.localPosition = st.position; ct.localRotation = st.rotation; ct.localScale = st.localScale;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if (from == null || from is Transform) continue;
				foreach (FieldInfo f in SerializedFields(from.GetType()))
					f.SetValue(pair.Value, Remap(f.GetValue(from), f.FieldType, map));
			}
			if (copy.live && copy.activeInHierarchy)
				foreach (MonoBehaviour mb in copy.GetComponentsInChildren<MonoBehaviour>())
					if (!mb.awoken) Added(mb);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.isAsset = creatingAssets > 0;
			copy.activeSelf_ = source.activeSelf_;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			foreach (Component c in source.components)
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.owner = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			Transform st = source.transform, ct = copy.transform;
			ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
			ct.SetParentRaw(parent);
			foreach (Transform child in st.children.ToList()) CopyTree(child.gameObject, ct, map);
			return copy;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
						&& !f.IsNotSerialized && Serializable(f.FieldType)));
			return fieldCache[type] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Nested containers pass this test, so arrays or Lists of arrays or Lists are copied
			// here, while Unity's serializer does not serialize nested arrays or Lists.
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType) return t.Namespace == null || t.Namespace == "UnityEngine";
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object Remap(object value, Type type, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object obj = value as Object;
			if (obj != null) { Object mapped; return map.TryGetValue(obj, out mapped) ? mapped : obj; }
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), type.GetElementType(), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				Type item = type.GetGenericArguments()[0];
				foreach (object o in list) copy.Add(Remap(o, item, map));
				return copy;
			}
			if (type.IsValueType || value is string) return value;
			object clone = Activator.CreateInstance(value.GetType(), true);
			foreach (FieldInfo f in SerializedFields(value.GetType()))
				f.SetValue(clone, Remap(f.GetValue(value), f.FieldType, map));
			return clone;
		}
	}
}
