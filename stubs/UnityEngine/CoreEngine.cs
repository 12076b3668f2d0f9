// Stand-in for Unity's player loop (UnityEngine): lifecycle messages, SendMessage, coroutines, Invoke, Destroy,
// Instantiate, level loading, Time, Application, Screen, Debug, PlayerPrefs and Resources.
// Host side (what the engine does and a scene builder, the example and the tests need to drive it): EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Host side of the stand-in: runs frames, holds the levels a build would hold, the screen size and the
	/// system language. Unity has no such class; the engine itself does this work.
	/// </summary>
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> levelsByName = new Dictionary<string, Action>();
		static readonly Dictionary<int, string> levelNames = new Dictionary<int, string>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static object pendingLevel;
		static int frame;

		class Timer { public float due; public Action action; }

		public static int ScreenWidth { get; private set; } = 1024;
		public static int ScreenHeight { get; private set; } = 768;
		public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>Name of the level loaded last by Application.LoadLevel.</summary>
		public static string LoadedLevelName { get; private set; }
		/// <summary>The file that keeps PlayerPrefs between runs.</summary>
		public static string PlayerPrefsPath { get; } = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.prefs");
		/// <summary>The folder Resources.Load reads.</summary>
		public static string ResourcesPath { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>A fresh engine: every object gone, time 0, default screen and language, no levels, no saves.</summary>
		public static void Reset()
		{
			Clear();
			PlayerPrefs.DeleteAll();
		}

		/// <summary>The program quits and starts again: everything but the PlayerPrefs file is gone.</summary>
		public static void Restart()
		{
			Clear();
			PlayerPrefs.Reload();
		}

		static void Clear()
		{
			foreach (var go in objects)
			{
				go.isDestroyed = true;
				foreach (var c in go.components) c.isDestroyed = true;
			}
			objects.Clear(); coroutines.Clear(); timers.Clear(); destroyQueue.Clear();
			levelsByName.Clear(); levelNames.Clear();
			pendingLevel = null; LoadedLevelName = null; frame = 0;
			Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1;
			ScreenWidth = 1024; ScreenHeight = 768; SystemLanguage = SystemLanguage.English;
			Random.ResetState();
			Social.ResetState();
			Cursor.ResetState();
			GUI.ResetState();
			RenderTexture.ResetState();
			Steamworks.CallbackRegistry.ResetState();
			Steamworks.SteamUserStats.ResetState();
			SteamManager.ResetState();
			GooglePlayGames.PlayGamesPlatform.ResetState();
		}

		public static void SetScreen(int width, int height) { ScreenWidth = width; ScreenHeight = height; }

		/// <summary>The next Random.Range calls return these draws first.</summary>
		public static void FixRandom(params int[] draws) { Random.Fix(draws); }

		/// <summary>What a build's level list holds: Application.LoadLevel(name or index) runs the builder.</summary>
		public static void RegisterLevel(string name, int index, Action build)
		{
			levelsByName[name] = build;
			levelNames[index] = name;
		}

		/// <summary>One frame of the given length: Start, Update, Invoke timers, coroutines, OnGUI, then the
		/// destroys and the level load of the frame.</summary>
		public static void Frame(float deltaTime = 1f / 60f)
		{
			frame++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (var mb in LiveBehaviours())
			{
				if (mb.started || !mb.live || mb.IsDead) continue;
				mb.started = true;
				if (Call(mb, "Start", null, false) is IEnumerator routine) mb.StartCoroutine(routine);
			}
			foreach (var mb in LiveBehaviours())
				if (mb.started && mb.live && !mb.IsDead) Call(mb, "Update", null, false);
			foreach (var timer in timers.Where(t => t.due <= Time.time).ToArray())
			{
				timers.Remove(timer);
				timer.action();
			}
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.IsDead) { co.done = true; continue; }
				bool ready = co.wait is WaitForSeconds ? Time.time >= co.waitUntil
					: co.wait is Coroutine other ? other.done : co.waitFrame < frame;
				if (ready) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var mb in LiveBehaviours())
				if (mb.live && !mb.IsDead) Call(mb, "OnGUI", null, false);
			ProcessDestroys();
			LoadPendingLevel();
		}

		/// <summary>Runs frames until the given seconds of unscaled frame time have passed.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0; t < seconds; t += deltaTime) Frame(deltaTime);
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
				foreach (var c in go.components)
					if (c is MonoBehaviour mb && mb.live) list.Add(mb);
			return list;
		}

		internal static void Schedule(float delay, Action action)
		{
			timers.Add(new Timer { due = Time.time + delay, action = action });
		}

		// Lifecycle: Awake once the object is first active in the hierarchy, OnEnable/OnDisable as the behaviour
		// goes live or stops; coroutines stop when the object is deactivated.
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.IsDead) return;
			if (!mb.gameObject.activeInHierarchy)
			{
				if (mb.live)
				{
					mb.live = false;
					StopCoroutines(mb);
					Call(mb, "OnDisable", null, false);
				}
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null, false);
				if (mb.IsDead || !mb.gameObject.activeInHierarchy) return;
			}
			if (mb.enabledFlag && !mb.live)
			{
				mb.live = true;
				Call(mb, "OnEnable", null, false);
			}
			else if (!mb.enabledFlag && mb.live)
			{
				mb.live = false;
				Call(mb, "OnDisable", null, false);
			}
		}

		internal static void RefreshTree(GameObject root)
		{
			var behaviours = new List<MonoBehaviour>();
			Collect(root.transform, behaviours);
			foreach (var mb in behaviours) Refresh(mb);
		}
		static void Collect(Transform t, List<MonoBehaviour> into)
		{
			foreach (var c in t.gameObject.components) if (c is MonoBehaviour mb) into.Add(mb);
			foreach (var child in t.children.ToArray()) Collect(child, into);
		}

		// Messages: the most derived declaration of that name, any access; the overload whose one parameter
		// takes the value, else the one with no parameter.
		static MethodInfo FindMethod(Type type, string name, object value, bool hasValue)
		{
			var key = type.FullName + ":" + name + ":" + (hasValue ? (value == null ? "null" : value.GetType().FullName) : "-");
			if (methods.TryGetValue(key, out var cached)) return cached;
			MethodInfo found = null;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				var candidates = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => m.Name == name).ToArray();
				if (hasValue)
					found = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, value));
				if (found == null)
					found = candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
			}
			methods[key] = found;
			return found;
		}
		static bool Accepts(Type parameter, object value)
		{
			return value == null ? !parameter.IsValueType : parameter.IsInstanceOfType(value);
		}

		internal static object Call(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			var method = FindMethod(mb.GetType(), name, value, hasValue);
			return method == null ? null : Invoke(mb, method, value);
		}
		static object Invoke(MonoBehaviour mb, MethodInfo method, object value)
		{
			try
			{
				return method.Invoke(mb, method.GetParameters().Length == 1 ? new[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (var c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.IsDead) continue;
					var method = FindMethod(mb.GetType(), name, value, hasValue);
					if (method == null) continue;
					received = true;
					Invoke(mb, method, value);
				}
			}
			if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Coroutines: run at once up to the first yield; null waits a frame, WaitForSeconds scaled time, a
		// Coroutine its end, an IEnumerator runs nested.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in coroutines) if (co.owner == (object)owner) co.done = true;
		}
		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				var yielded = top.Current;
				if (yielded is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = yielded;
				co.waitFrame = frame;
				if (yielded is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				return;
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}
		static void ProcessDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				var obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (obj is GameObject go) DestroyNow(go);
				else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
				else if (obj is Component c) DestroyComponent(c);
				else obj.isDestroyed = true;
			}
		}
		// As in Unity, the object is disabled whole, then its behaviours get OnDestroy, and only then are its
		// components gone: each OnDisable and OnDestroy still finds every component of the object.
		static void DestroyNow(GameObject go)
		{
			if (go.isDestroyed) return;
			var behaviours = new List<MonoBehaviour>();
			Collect(go.transform, behaviours);
			foreach (var mb in behaviours)
				if (mb.live) { mb.live = false; StopCoroutines(mb); Call(mb, "OnDisable", null, false); }
			foreach (var mb in behaviours)
				if (mb.awoken && !mb.isDestroyed) Call(mb, "OnDestroy", null, false);
			Remove(go);
		}
		static void Remove(GameObject go)
		{
			foreach (var child in go.transform.children.ToArray()) Remove(child.gameObject);
			foreach (var c in go.components) c.isDestroyed = true;
			var parent = go.transform.parentT;
			if (parent != null) parent.children.Remove(go.transform);
			go.isDestroyed = true;
			objects.Remove(go);
		}
		static void DestroyComponent(Component c)
		{
			if (c.isDestroyed) return;
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb);
				if (mb.live) { mb.live = false; Call(mb, "OnDisable", null, false); }
				if (mb.awoken) Call(mb, "OnDestroy", null, false);
			}
			c.isDestroyed = true;
			if (!(c is Transform)) c.gameObject.components.Remove(c);
		}

		internal static void LoadLevel(object level)
		{
			pendingLevel = level;
		}
		static void LoadPendingLevel()
		{
			if (pendingLevel == null) return;
			var level = pendingLevel;
			pendingLevel = null;
			string name = level as string;
			// A name or index that was never registered still destroys every root object not kept
			// by DontDestroyOnLoad and then builds nothing, with no error logged. Unity instead
			// logs an error for a level missing from the build settings and leaves the current
			// scene loaded.
			if (level is int index) levelNames.TryGetValue(index, out name);
			foreach (var go in objects.Where(o => o.transform.parentT == null && !o.keepOnLoad).ToArray()) DestroyNow(go);
			LoadedLevelName = name;
			Action build = null;
			if (name != null) levelsByName.TryGetValue(name, out build);
			build?.Invoke();
			// As in Unity, what the new level's Awake destroys is gone before any Start runs.
			ProcessDestroys();
		}
	}

	/// <summary>Instantiate: copies an object with its children and components; serialized fields are copied and
	/// references inside the copied hierarchy point at the copies.</summary>
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var root = original as GameObject ?? (original as Component)?.gameObject;
			if (root == null)
			{
				var asset = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				asset.name = original.name + "(Clone)";
				return asset;
			}
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(root, null, map);
			copy.name = root.name + "(Clone)";
			copy.transform.localPos = position ?? root.transform.position;
			copy.transform.angle = (rotation ?? root.transform.rotation).eulerAngles.z;
			copy.transform.scale = root.transform.lossyScale;
			foreach (var pair in map.ToArray())
				if (pair.Key is Component source && !(source is Transform)) CopyFields(source, pair.Value, map);
			EngineHost.RefreshTree(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, source.transform is RectTransform);
			go.tag = source.tag;
			go.activeFlag = source.activeFlag;
			map[source] = go;
			map[source.transform] = go.transform;
			var t = go.transform;
			t.localPos = source.transform.localPos; t.scale = source.transform.scale; t.angle = source.transform.angle;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			foreach (var c in source.components.ToArray())
			{
				if (c is Transform || c.isDestroyed) continue;
				var component = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(component);
				map[c] = component;
			}
			foreach (var child in source.transform.children.ToArray()) CloneTree(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			bool script = source is MonoBehaviour || !(source is Object);
			for (var type = source.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
					if (script && !field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
					if (script && !Serializable(field.FieldType)) continue;
					field.SetValue(target, CopyValue(field.GetValue(source), map));
				}
			}
		}

		/// <summary>As Unity's serializer does, a new script's serialized strings, arrays, lists and serializable
		/// classes are never null.</summary>
		internal static void FillSerialized(object script)
		{
			for (var type = script.GetType(); type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || field.GetValue(script) != null) continue;
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
					var t = field.FieldType;
					if (!Serializable(t) || typeof(Object).IsAssignableFrom(t)) continue;
					if (t == typeof(string)) field.SetValue(script, "");
					else if (t.IsArray) field.SetValue(script, Array.CreateInstance(t.GetElementType(), 0));
					else if (!t.IsValueType) field.SetValue(script, Activator.CreateInstance(t, true));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			var type = value.GetType();
			if (type.IsValueType || value is string) return value;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
			{
				var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame;
		internal float waitUntil;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>0 stops scaled time: Time.time, deltaTime, WaitForSeconds and Invoke.</summary>
		public static float timeScale { get; set; } = 1;
	}

	/// <summary>
	/// Only a handful of Unity's languages are listed, in a different order, so the numeric values
	/// of these members do not match Unity's SystemLanguage, which starts at Afrikaans and has
	/// English at 10.
	/// </summary>
	public enum SystemLanguage { English, Russian, Spanish, French, Ukrainian, Dutch, German, Polish, Unknown }

	public static class Application
	{
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
		/// <summary>At the end of the frame every object not kept by DontDestroyOnLoad is destroyed and the level
		/// registered under that name is built.</summary>
		public static void LoadLevel(string name) { EngineHost.LoadLevel(name); }
		public static void LoadLevel(int index) { EngineHost.LoadLevel(index); }
	}

	public static class Screen
	{
		public static int width { get { return EngineHost.ScreenWidth; } }
		public static int height { get { return EngineHost.ScreenHeight; } }
	}

	/// <summary>Each call writes one line to standard output, with its level.</summary>
	public static class Debug
	{
		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args)); }
		/// <summary>
		/// This is internal here, so game code cannot reach it. Unity's Debug.LogException is
		/// public.
		/// </summary>
		internal static void LogException(Exception e) { Write("Exception", e); }
		static void Write(string level, object message) { Console.Out.WriteLine(level + ": " + message); }
	}

	/// <summary>Kept in a plain file (EngineHost.PlayerPrefsPath), written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get { if (values == null) Reload(); return values; }
		}

		internal static void Reload()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(EngineHost.PlayerPrefsPath)) return;
			foreach (var line in File.ReadAllLines(EngineHost.PlayerPrefsPath, Encoding.UTF8))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3) continue;
				var key = Unescape(parts[1]);
				var text = Unescape(parts[2]);
				if (parts[0] == "i") values[key] = int.Parse(text);
				else if (parts[0] == "f") values[key] = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
				else values[key] = text;
			}
		}
		/// <summary>
		/// This is internal in this stub, reached only through EngineHost.Reset, whereas Unity's
		/// PlayerPrefs.DeleteAll is public. It also removes the backing file right away instead of
		/// waiting for a save.
		/// </summary>
		internal static void DeleteAll()
		{
			values = new Dictionary<string, object>();
			if (File.Exists(EngineHost.PlayerPrefsPath)) File.Delete(EngineHost.PlayerPrefsPath);
		}
		static void Save()
		{
			var lines = values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t"
				+ Escape(p.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString()));
			File.WriteAllLines(EngineHost.PlayerPrefsPath, lines, Encoding.UTF8);
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}
		static void Set(string key, object value) { Values[key] = value; Save(); }

		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static string GetString(string key) { return Values.TryGetValue(key, out var v) && v is string s ? s : ""; }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] bytes) { data = bytes; }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
	}

	/// <summary>Reads Resources/&lt;path&gt;.* (or the file named exactly so) under EngineHost.ResourcesPath.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			var full = Path.Combine(EngineHost.ResourcesPath, path);
			var dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			var file = File.Exists(full) ? full : Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault();
			// Only TextAsset can come back. A request for any other asset type, such as a texture,
			// sprite or audio clip, gives null here even when the file exists, unlike Unity, which
			// loads those types from Resources.
			if (file == null || !typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
			return (T)(Object)new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(full) };
		}
		/// <summary>
		/// This stub has an empty body and returns nothing. Unity's Resources.UnloadUnusedAssets
		/// frees assets that nothing references and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	/// <summary>
	/// Header, Range and Multiline derive straight from Attribute here. In Unity they derive from
	/// PropertyAttribute, so code that looks for PropertyAttribute finds none of them in this stub.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class MultilineAttribute : Attribute
	{
		public readonly int lines;
		public MultilineAttribute(int lines) { this.lines = lines; }
	}
}
