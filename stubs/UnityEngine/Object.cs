// Stand-in for the Unity engine: objects, components and behaviours, with Unity's messages
// (Awake, OnEnable, Start, Update, OnDestroy) called by name as the engine calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => (!a || !b) ? (!a && !b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object b ? this == b : (o == null && !this);
		public override string ToString() => name;

		/// <summary>Acts at the end of the frame.</summary>
		public static void Destroy(Object o)
		{
			if (o) Host.destroy_queue.Add(o);
		}

		/// <summary>
		/// This does nothing in this stub, whereas Unity keeps the object alive through scene
		/// loads. Here a scene load unloads nothing anyway.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		/// <summary>Copies the original's object and its children; public and [SerializeField] fields are
		/// copied, with references inside the copied objects pointed at their copies.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = source.Clone(map);
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
							f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.activeInHierarchy) copy.Wake();
			return (T)map[original];
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
			if (!(value is Object[] array)) return value;
			var copy = (Object[])Array.CreateInstance(array.GetType().GetElementType(), array.Length);
			for (int i = 0; i < array.Length; i++) copy[i] = (Object)Remap(array[i], map);
			return copy;
		}
	}

	public class GameObject : Object
	{
		public int layer;
		public string tag = "Untagged";
		internal bool active = true;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Host.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>Activating runs Awake where it has not run yet, then OnEnable.</summary>
		public void SetActive(bool value)
		{
			bool was_active = activeInHierarchy;
			active = value;
			if (!was_active && activeInHierarchy) Wake();
		}

		internal void Wake()
		{
			foreach (Behaviour b in components.OfType<Behaviour>().ToArray()) b.Wake();
			foreach (Transform child in transform)
				if (child.gameObject.active) child.gameObject.Wake();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			// A TextMesh requires a renderer, as in Unity.
			if (c is TextMesh && GetComponent<Renderer>() == null) AddComponent<Renderer>();
			if (c is Behaviour b && activeInHierarchy) b.Wake();
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

		/// <summary>Calls the method of that name, private ones too, on each of the object's components.</summary>
		public void SendMessage(string methodName, params object[] args)
		{
			// When no component has a matching method, nothing happens here, whereas Unity's
			// SendMessage logs an error by default when the message has no receiver.
			foreach (Component c in components.ToArray()) c.Call(methodName, args);
		}

		internal GameObject Clone(Dictionary<Object, Object> map)
		{
			// The copy keeps the source's name here, whereas Unity appends "(Clone)" to the name
			// of an instantiated root.
			var copy = new GameObject(name) { layer = layer, tag = tag, active = active };
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components.Where(c => !(c is Transform)))
			{
				var n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in transform)
				child.gameObject.Clone(map).transform.SetParent(copy.transform, false);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal void Call(string message, params object[] args)
		{
			for (Type t = GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
				if (m != null)
				{
					m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
					return;
				}
			}
		}
	}

	public class Behaviour : Component
	{
		bool is_enabled = true;
		internal bool awake, started;

		public bool enabled
		{
			get => is_enabled;
			set
			{
				bool was = is_enabled;
				is_enabled = value;
				// Turning a behaviour off calls nothing in this stub, unlike Unity, which calls
				// OnDisable. SetActive(false) likewise calls no OnDisable here.
				if (value && !was && awake && gameObject.activeInHierarchy) Call("OnEnable");
			}
		}

		internal void Wake()
		{
			if (!awake)
			{
				awake = true;
				Call("Awake");
			}
			if (enabled && gameObject.activeInHierarchy) Call("OnEnable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs to the first yield now; the rest runs in the frames after.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			var r = new Host.Routine { owner = this, body = routine };
			if (r.Step()) Host.routines.Add(r);
		}
	}

	public class ScriptableObject : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) => this.text = text;
		public string text { get; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
