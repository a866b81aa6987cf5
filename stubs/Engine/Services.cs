// Stand-in for the engine's services: Time (fixed per frame), Application, Debug, PlayerPrefs (kept
// in a file under persistentDataPath/prefs), Screen, SystemInfo, Resources (read from the project's
// resources folder), the camera and the GUIText/GUITexture elements, textures, and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Time
	{
		public static float deltaTime = 1f / 30f;
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get { return time; } }
		internal static void Advance() { frameCount++; time += deltaTime; }
		internal static void Reset() { time = 0f; frameCount = 0; timeScale = 1f; }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logCallback;

		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get; internal set; }
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "evlenia-player");
		/// <summary>Folder that Resources.Load reads.</summary>
		public static string resourcesPath;
		public static bool quitRequested;

		public static void LoadLevel(string name) { EngineHost.RequestLevel(name); }
		public static void OpenURL(string url) { EngineHost.deviceLog.Add("OpenURL " + url); }
		public static void Quit() { quitRequested = true; EngineHost.deviceLog.Add("Quit"); }
		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

		internal static void Reset()
		{
			loadedLevelName = null; logCallback = null; quitRequested = false;
		}
	}

	public static class Debug
	{
		/// <summary>Where log lines go; the player points it at a file or standard error.</summary>
		public static TextWriter output = TextWriter.Null;

		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (output) output.WriteLine(type + ": " + text);
			if (Application.logCallback != null) Application.logCallback(text, stackTrace ?? "", type);
		}

		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, null); }
		public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		/// <summary>In a folder of its own, which the app's cache sweeps (top-level files only) leave alone.</summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs", "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
				return values;
			}
		}

		/// <summary>A null value is kept as the empty string.</summary>
		static void Put(string key, string value)
		{
			Values[key] = value ?? "";
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void SetString(string key, string value) { Put(key, value); }
		public static void SetInt(string key, int value) { Put(key, value.ToString()); }
		public static void SetFloat(string key, float value) { Put(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int i; return int.TryParse(GetString(key, null), out i) ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			float f;
			return float.TryParse(GetString(key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : defaultValue;
		}

		/// <summary>Forgets the cached values, so the next read loads the file under persistentDataPath.</summary>
		internal static void Reset() { values = null; }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 800;
		public static float dpi = 160f;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
		public static string deviceUniqueIdentifier { get { return "stand-in-device-0001"; } }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	public class AsyncOperation : YieldInstruction, IWaitable
	{
		public bool isDone { get { return true; } }
	}

	public static class Resources
	{
		/// <summary>Finds a prefab the player built, or else the file that starts with the path, in the resources folder.</summary>
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>The prefabs the player builds, by their path under Resources.</summary>
		public static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

		public static Object Load(string path, Type type)
		{
			Object prefab;
			if (prefabs.TryGetValue(path, out prefab) && type.IsInstanceOfType(prefab)) return prefab;
			if (Application.resourcesPath == null) return null;
			string dir = Path.Combine(Application.resourcesPath, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			if (file == null) return null;
			byte[] bytes = File.ReadAllBytes(file);
			if (file.EndsWith(".png") && type != typeof(TextAsset)) return Texture2D.FromPng(bytes, Path.GetFileName(path));
			return new TextAsset { name = Path.GetFileName(path), bytes = bytes, text = System.Text.Encoding.UTF8.GetString(bytes) };
		}

		public static void UnloadAsset(Object asset) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>A texture of the size a PNG header gives; blank textures stand in for art.</summary>
		public static Texture2D FromPng(byte[] png, string name)
		{
			bool isPng = png != null && png.Length >= 24 && png[1] == 'P' && png[2] == 'N' && png[3] == 'G';
			int w = isPng ? png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19] : 8;
			int h = isPng ? png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23] : 8;
			// A "Title" text chunk names what the picture shows, wherever it was loaded from.
			for (int at = 8; isPng && at + 8 <= png.Length; )
			{
				int length = png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3];
				if (length < 0 || at + 12 + length > png.Length) break;
				string text = System.Text.Encoding.ASCII.GetString(png, at + 8, length);
				if (System.Text.Encoding.ASCII.GetString(png, at + 4, 4) == "tEXt" && text.StartsWith("Title\0")) name = text.Substring(6);
				at += 12 + length;
			}
			return new Texture2D(w, h) { name = name };
		}

		public void Apply() { }
		public void ReadPixels(Rect source, int destX, int destY) { }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 1f;

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(g => g.GetComponent<Camera>() != null);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public RenderTexture targetTexture;

		public float aspect { get { return targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height; } }

		/// <summary>Half the view's height and width at the given distance in front of the camera.</summary>
		Vector2 HalfSize(float z)
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfSize(c.z);
			return new Vector3(c.x / half.x * 0.5f + 0.5f, c.y / half.y * 0.5f + 0.5f, c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfSize(position.z);
			Vector3 c = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
			return transform.position + transform.rotation * c;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = position.x / Screen.width, y = position.y / Screen.height;
			Vector3 near = ViewportToWorldPoint(new Vector3(x, y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(x, y, farClipPlane));
			return new Ray(near, far - near);
		}

		/// <summary>Nothing is drawn; a target texture keeps its size.</summary>
		public void Render() { }
	}

	public class GUIElement : Behaviour
	{
		public virtual Rect GetScreenRect() { return new Rect(0f, 0f, Screen.width, Screen.height); }
	}

	public enum TextAlignment { Left, Center, Right }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIText : GUIElement
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float lineSpacing = 1f;
		public Vector2 pixelOffset;
		public TextAlignment alignment;
		public TextAnchor anchor;

		/// <summary>
		/// The text's extent as the stand-in font sets it: each character half the font size wide
		/// (the default size 16), each line the font size times the line spacing high.
		/// </summary>
		public override Rect GetScreenRect()
		{
			int size = fontSize > 0 ? fontSize : 16;
			string[] lines = text.Split('\n');
			return new Rect(pixelOffset.x, pixelOffset.y, lines.Max(l => l.Length) * size / 2f, lines.Length * size * lineSpacing);
		}
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Rect pixelInset;
		public Color color = Color.gray;
	}
}

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public void SetColor(string propertyName, Color value) { color = value; }
	}

	/// <summary>Each renderer, a prefab's copy too, has a material of its own, as the engine's material property gives.</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		Material mMaterial;
		public Material material { get { return mMaterial ?? (mMaterial = new Material()); } set { mMaterial = value; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The nearest point where the ray enters the collider, within the distance.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float t;
			if (!Intersect(ray, out t) || t > distance) return false;
			hitInfo = new RaycastHit(this, ray.GetPoint(t), t);
			return true;
		}

		internal virtual bool Intersect(Ray ray, out float t) { t = 0f; return false; }
	}
}

namespace UnityEngine
{
	/// <summary>
	/// A Java class of an Android plugin: the device records each static call. Its Netflix sign-in
	/// page answers through the Netflix sign-in service, sending the OAuth result back by message at
	/// the next frame, once the app has gone on.
	/// </summary>
	public class AndroidJavaClass
	{
		readonly string className;
		public AndroidJavaClass(string className) { this.className = className; }

		public void CallStatic(string methodName, params object[] args)
		{
			EngineHost.deviceLog.Add(className + "." + methodName + "(" + string.Join(", ", args) + ")");
			if (methodName != "showNetflixLogin") return;
			ShowNetflixLogin(args);
		}

		/// <summary>The device answers: isPkgInstalled tells whether an app for the scheme is installed.</summary>
		public T CallStatic<T>(string methodName, params object[] args)
		{
			EngineHost.deviceLog.Add(className + "." + methodName + "(" + string.Join(", ", args) + ")");
			object answer = methodName == "isPkgInstalled" ? (object)EngineHost.installedApps.Contains((string)args[0]) : default(T);
			return (T)answer;
		}

		static void ShowNetflixLogin(object[] args)
		{
			SignInService.netflix.Login("oauth", (token, error) => EngineHost.deviceAnswers.Add(() =>
			{
				GameObject receiver = GameObject.Find("SytarixUtilsAndroidManager");
				if (receiver == null) return;
				if (error != null) { receiver.SendMessage("OAuthCancelled", error); return; }
				// The page ends at its callback address, with the Netflix user id; the app is told that address.
				string callback = args[0] + (((string)args[0]).Contains("?") ? "&" : "?") + "user_id=" + token.Substring("netflix:".Length);
				if (callback.StartsWith("http://")) WWW.Get(callback);
				receiver.SendMessage("OAuthSuccess", callback);
			}));
		}
	}
}

namespace UnityEngine
{

	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	/// <summary>A download: real HTTP through HttpClient, or a file:// read; polled through isDone.</summary>
	public class WWW : IWaitable
	{
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;

		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public ThreadPriority threadPriority { get; set; }
		public bool isDone { get { return done; } }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return Texture2D.FromPng(bytes, url); } }
		public Texture2D textureNonReadable { get { return texture; } }

		/// <summary>Loads the address and waits for the answer, as a web page the device shows does.</summary>
		internal static void Get(string url)
		{
			try { client.GetAsync(url).GetAwaiter().GetResult().Dispose(); } catch (System.Net.Http.HttpRequestException) { }
		}

		public WWW(string url)
		{
			this.url = url;
			System.Threading.Tasks.Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("file://")) bytes = await File.ReadAllBytesAsync(url.Substring("file://".Length));
					else
						using (System.Net.Http.HttpResponseMessage reply = await client.GetAsync(url))
						{
							bytes = await reply.Content.ReadAsByteArrayAsync();
							if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
						}
				}
				catch (Exception e) { error = e.Message; bytes = new byte[0]; }
				done = true;
			});
		}
	}
}

namespace UnityEngine
{
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum KeyCode { None, B = 98, Escape = 27 }
	public enum iPhoneGeneration { Unknown, iPhone, iPad1Gen, iPad2Gen, iPad3Gen }

	public static class iPhone
	{
		public static iPhoneGeneration generation { get { return iPhoneGeneration.Unknown; } }
	}

	/// <summary>The touch and keys the player feeds in: one pointer, as a mouse.</summary>
	public static class Input
	{
		internal static bool button, down, up;
		internal static KeyCode keyDown;
		public static Vector3 mousePosition { get; internal set; }
		public static DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;
		public static bool GetMouseButton(int b) { return b == 0 && button; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == keyDown; }

		/// <summary>The finger for the next frame: down and up hold for the frame the state changes in.</summary>
		public static void Feed(bool pressed, Vector3 position)
		{
			down = pressed && !button;
			up = !pressed && button;
			button = pressed;
			mousePosition = position;
		}
	}
}
