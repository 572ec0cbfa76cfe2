// Stand-in for the Unity engine: GameObject (components, tag, active flag, messages).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool _active = true, keep, asset;
		Transform _transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, false)
		{
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool unregistered)
		{
			this.name = name;
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
		}

		internal bool Running { get { return _active && !destroyed && !asset; } }

		public Transform transform { get { return _transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		// Unity 3: each object's own flag decides whether it runs.
		public bool active
		{
			get { return _active; }
			set
			{
				if (_active == value) return;
				_active = value;
				if (asset || destroyed) return;
				foreach (Component c in components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					if (value) Engine.Activate(mb);
					else Engine.Deactivate(mb);
				}
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		// By name, active objects only.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
				if (go.Running && go.name == name) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in Engine.objects)
				if (go.Running && go.tag == tag) return go;
			return null;
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			// While Engine.Defer is building a level or a copy, Awake and OnEnable wait until the
			// build ends, whereas Unity runs Awake inside AddComponent.
			if (c is MonoBehaviour mb && Running) Engine.Activate(mb);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className) { return AddComponent(FindType(className)); }

		internal static Type FindType(string className)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(className) ?? a.GetType("UnityEngine." + className);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		internal Component GetComponentInChildren(Type type)
		{
			Component c = _active ? GetComponent(type) : null;
			if (c != null) return c;
			foreach (Transform child in transform.children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<Component> found = new List<Component>();
			Collect(typeof(T), includeInactive, found);
			return found.ConvertAll(c => (T)c).ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		void Collect(Type type, bool includeInactive, List<Component> found)
		{
			if (includeInactive || _active)
				foreach (Component c in components)
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			foreach (Transform child in transform.children) child.gameObject.Collect(type, includeInactive, found);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			if (!Deliver(methodName, null) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			bool got = false;
			for (Transform t = transform; t != null; t = t.parent) got |= t.gameObject.Deliver(methodName, null);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Calls the method on every script of this object; inactive objects get no messages.
		internal bool Deliver(string methodName, object value)
		{
			if (!Running) return false;
			bool got = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) got |= Engine.Call(mb, methodName, value);
			return got;
		}
	}
}
