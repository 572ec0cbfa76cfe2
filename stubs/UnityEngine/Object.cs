// Stand-in for the Unity engine: Object (identity, destroy, instantiate, find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		internal bool destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }
		public override string ToString() { return name; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return id; }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b) { return Dead(a) && Dead(b) || ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) Engine.QueueDestroy(obj, Time.time + t); }
		public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// Live objects only: components (or GameObjects) on active objects; as in Unity the array is of the asked type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (!go.Running) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] array = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(array);
			return array;
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				// This is a shallow copy, so reference fields such as a material's property tables
				// stay shared with the original, whereas Unity's Instantiate gives an independent
				// copy.
				Object copy = (Object)original.MemberwiseClone();
				copy.id = ++nextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			return Clone(original, go, go.transform.position, go.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, original as GameObject ?? ((Component)original).gameObject, position, rotation);
		}

		// Copies the hierarchy and its components, then points references inside the copy at the copy.
		static Object Clone(Object original, GameObject root, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject copy = CopyTree(root, null, map, made);
			copy.name = root.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
			Engine.Defer(() => { foreach (GameObject g in made) Engine.Register(g); });
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(src.name, false);
			made.Add(go);
			map[src] = go;
			go.tag = src.tag;
			go.layer = src.layer;
			go._active = src._active;
			Transform t = go.transform, st = src.transform;
			map[st] = t;
			t.SetParentRaw(parent);
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.children) CopyTree(child.gameObject, t, map, made);
			return go;
		}

		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				// Unlike Unity, a private field marked SerializeField is not copied into the
				// clone, because game classes get only their public fields.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Stand-in components keep all their state; the game's own classes copy what Unity serializes.
					if (t.Assembly != engineAssembly && !(f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serialized(f.FieldType))) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static bool Serialized(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == engineAssembly
				|| t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Assembly != typeof(object).Assembly;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a)
			{
				Array c = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < c.Length; i++) c.SetValue(Remap(c.GetValue(i), map), i);
				return c;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList c = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) c.Add(Remap(e, map));
				return c;
			}
			return v;
		}
	}
}
