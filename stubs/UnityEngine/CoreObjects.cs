// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform. Lifecycle messages, SendMessage, coroutines and frames live in CoreEngine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool isDestroyed;
		[NonSerialized] string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal virtual bool IsDead { get { return isDestroyed; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.IsDead; }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) EngineHost.QueueDestroy(obj);
		}

		/// <summary>
		/// Here a child object or one of its components marks its root to be kept. Unity keeps only
		/// root game objects and, for a child, logs a warning and keeps nothing.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			var root = go.transform;
			while (root.parent != null) root = root.parent;
			root.gameObject.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}
		/// <summary>Objects on active game objects only, as in Unity.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (var go in EngineHost.objects.ToArray())
			{
				if (go.IsDead || !go.activeInHierarchy) continue;
				if (go is T t) found.Add(t);
				foreach (var c in go.components)
					if (c is T tc && !c.IsDead) found.Add(tc);
			}
			return found.ToArray();
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Only the one-type constructor exists here. Unity also accepts two or three types and
		/// fills m_Type1 and m_Type2.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeFlag = true;
		[NonSerialized] internal bool keepOnLoad;
		[NonSerialized] Transform tr;

		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
		{
			foreach (var type in components)
				if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
		}
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			tr = rect ? new RectTransform() : new Transform();
			Attach(tr);
			EngineHost.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get { return !isDestroyed && activeFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value || isDestroyed) return;
			activeFlag = value;
			EngineHost.RefreshTree(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			c.OnAttached();
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T t && !c.IsDead) return t;
			return default(T);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(tr, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			var go = t.gameObject;
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (var c in go.components)
				if (c is T tc && !c.IsDead) found.Add(tc);
			foreach (var child in t.children.ToArray()) Collect(child, includeInactive, found);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}
		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (req.m_Type0 == typeof(RectTransform)) { if (!(tr is RectTransform)) ReplaceTransform(); }
				else if (components.All(c => !req.m_Type0.IsInstanceOfType(c))) AddComponent(req.m_Type0);
			}
			if (type == typeof(RectTransform)) { ReplaceTransform(); return tr; }
			var component = (Component)Activator.CreateInstance(type, true);
			Attach(component);
			if (component is MonoBehaviour mb)
			{
				Cloner.FillSerialized(mb);
				EngineHost.Refresh(mb);
			}
			return component;
		}
		void ReplaceTransform()
		{
			var old = tr;
			var rect = new RectTransform();
			rect.CopyFrom(old);
			components[components.IndexOf(old)] = rect;
			rect.go = this;
			tr = rect;
			old.isDestroyed = true;
		}

		public void SendMessage(string methodName) { EngineHost.Send(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { EngineHost.Send(this, methodName, value, true); }

		/// <summary>First active game object with that name.</summary>
		public static GameObject Find(string name)
		{
			// The whole argument is compared against the name as it stands, so a "/"-separated
			// path finds only an object that carries that exact name. Unity's Find treats "/" as a
			// path through the hierarchy.
			foreach (var go in EngineHost.objects.ToArray())
				if (!go.IsDead && go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		internal override bool IsDead { get { return isDestroyed || go == null || go.isDestroyed; } }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		/// <summary>Called once the component is attached to its game object.</summary>
		protected internal virtual void OnAttached() { }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour mb) EngineHost.Refresh(mb);
			}
		}
		public bool isActiveAndEnabled { get { return enabledFlag && !IsDead && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineHost.StartCoroutine(this, routine);
		}
		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.done = true;
		}
		public void Invoke(string methodName, float time)
		{
			EngineHost.Schedule(time, () => { if (this) EngineHost.Call(this, methodName, null, false); });
		}
	}

	/// <summary>A translation, z-rotation and scale hierarchy: enough for a 2D game.</summary>
	public class Transform : Component
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] internal Vector3 localPos;
		[NonSerialized] internal Vector3 scale = new Vector3(1, 1, 1);
		[NonSerialized] internal float angle;

		internal Transform() { }

		internal void CopyFrom(Transform other)
		{
			localPos = other.localPos; scale = other.scale; angle = other.angle; parentT = other.parentT;
			children.AddRange(other.children);
			foreach (var c in children) c.parentT = this;
			if (parentT != null) parentT.children[parentT.children.IndexOf(other)] = this;
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		internal Vector3 lossyScale
		{
			get { return parentT == null ? scale : Mul(parentT.lossyScale, scale); }
		}
		float worldAngle { get { return parentT == null ? angle : parentT.worldAngle + angle; } }

		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return Quaternion.Euler(0, 0, worldAngle); }
			// Only the z Euler angle of the given rotation is kept, so any x or y turn is dropped,
			// unlike Unity, which stores the full rotation.
			set { angle = value.eulerAngles.z - (parentT == null ? 0 : parentT.worldAngle); }
		}
		public Vector3 localEulerAngles
		{
			get { return new Vector3(0, 0, ((angle % 360) + 360) % 360); }
			// Only z is stored here; x and y are ignored and read back as 0, unlike Unity, which
			// applies all three angles.
			set { angle = value.z; }
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			return position + Quaternion.Euler(0, 0, worldAngle) * Mul(lossyScale, p);
		}
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			var local = Quaternion.Euler(0, 0, -worldAngle) * (p - position);
			var s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public Transform parent { get { return parentT; } set { SetParent(value); } }

		/// <summary>Keeps the world position, rotation and scale, as Unity's SetParent does.</summary>
		public void SetParent(Transform newParent)
		{
			var worldPos = position;
			var worldRot = worldAngle;
			var worldScale = lossyScale;
			if (parentT != null) parentT.children.Remove(this);
			parentT = newParent;
			if (newParent != null) newParent.children.Add(this);
			var ps = newParent == null ? new Vector3(1, 1, 1) : newParent.lossyScale;
			scale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			angle = worldRot - (newParent == null ? 0 : newParent.worldAngle);
			position = worldPos;
			EngineHost.RefreshTree(gameObject);
		}

		/// <summary>A direct child by name, or a "/"-separated path of children.</summary>
		public Transform FindChild(string name)
		{
			Transform current = this;
			foreach (var part in name.Split('/'))
			{
				current = current.children.FirstOrDefault(c => !c.IsDead && c.name == part);
				if (current == null) return null;
			}
			return current;
		}

		List<Transform> Siblings()
		{
			return parentT != null ? parentT.children
				: EngineHost.objects.Where(o => !o.IsDead && o.transform.parentT == null).Select(o => o.transform).ToList();
		}
		public int GetSiblingIndex() { return Siblings().IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place here, while Unity also reorders root objects within
			// their scene.
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
		}
	}

	public class RectTransform : Transform
	{
		internal RectTransform() { }

		/// <summary>Anchors and pivot are taken at the parent's centre, so this is the local x and y.</summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPos.x, localPos.y); }
			set { localPos = new Vector3(value.x, value.y, localPos.z); }
		}
	}
}
