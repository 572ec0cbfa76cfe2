// Stand-in for the Unity engine: Engine, the host's entry (levels, frames, lifecycle, coroutines, invokes, destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		static List<(string name, Action build)> levels = new List<(string, Action)>();
		static string pendingLevel;
		static List<(string name, AsyncOperation op)> pendingAdditive = new List<(string, AsyncOperation)>();
		static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static List<Invocation> invokes = new List<Invocation>();
		static List<Routine> routines = new List<Routine>();
		static List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static int deferDepth, prefabDepth;
		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

		class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public object wait; public float until; public int frame; public bool dead; public Coroutine handle = new Coroutine(); }

		public static bool QuitRequested { get; private set; }

		// Host: a level builder; index 0 is the first registered (for LoadLevel(int)).
		public static void RegisterLevel(string name, Action build) { levels.Add((name, build)); }

		internal static string LevelName(int index) { return levels[index].name; }

		// At the end of the current frame: destroy every root object not kept with DontDestroyOnLoad, then build the level.
		public static void LoadLevel(string name) { pendingLevel = name; }

		internal static AsyncOperation LoadLevelAdditive(string name)
		{
			AsyncOperation op = new AsyncOperation();
			pendingAdditive.Add((name, op));
			return op;
		}

		// Host: objects made inside build are assets (prefabs): not in the scene, they run nothing; Instantiate makes live copies.
		public static GameObject Prefab(Func<GameObject> build)
		{
			prefabDepth++;
			try { return build(); }
			finally { prefabDepth--; }
		}

		internal static void Register(GameObject go)
		{
			if (prefabDepth > 0) { go.asset = true; return; }
			objects.Add(go);
			if (go.Running)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb) Activate(mb);
		}

		// Awake and OnEnable wait while a level or a copy is being built, so references are set first.
		internal static void Defer(Action build)
		{
			deferDepth++;
			try { build(); }
			finally { deferDepth--; }
			if (deferDepth > 0) return;
			while (pending.Count > 0)
			{
				MonoBehaviour[] list = pending.ToArray();
				pending.Clear();
				foreach (MonoBehaviour mb in list)
					if (!mb.destroyed && mb.go.Running) Activate(mb);
			}
		}

		internal static void Activate(MonoBehaviour mb)
		{
			if (deferDepth > 0) { if (!pending.Contains(mb)) pending.Add(mb); return; }
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
			if (mb.enabled && mb.go.Running && !mb.destroyed) Call(mb, "OnEnable", null);
		}

		internal static void Deactivate(MonoBehaviour mb)
		{
			pending.Remove(mb);
			if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null);
			foreach (Routine r in routines) if (r.owner == (object)mb) r.dead = true;
		}

		// A message by name on the class or its bases, private ones too; without an argument only parameterless methods.
		internal static MethodInfo FindMethod(Type type, string name, bool withArg = false)
		{
			if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name != name || n > (withArg ? 1 : 0)) continue;
					if (found == null || n == 1) found = m;
				}
			return methods[(type, name, withArg)] = found;
		}

		static object Run(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (Exception e) { Debug.LogError((e as TargetInvocationException)?.InnerException ?? e); return null; }
		}

		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg != null);
			if (m == null) return false;
			Run(mb, m, arg);
			return true;
		}

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e)
		{
			Routine r = new Routine { owner = mb };
			r.stack.Push(e);
			if (!mb.go.Running)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				r.handle.done = true;
				return r.handle;
			}
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		static void Step(Routine r)
		{
			r.frame = Time.frameCount;
			while (true)
			{
				IEnumerator top = r.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e); more = false; r.stack.Clear(); }
				if (!more)
				{
					if (r.stack.Count > 0) r.stack.Pop();
					if (r.stack.Count > 0) continue;
					r.dead = r.handle.done = true;
					foreach (Routine other in routines.ToArray())
						if (!other.dead && other.wait == r.handle) Step(other);
					return;
				}
				if (top.Current is IEnumerator inner) { r.stack.Push(inner); continue; }
				r.wait = top.Current;
				if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Routine r)
		{
			if (r.frame == Time.frameCount) return false;
			if (r.wait is WaitForSeconds) return Time.time >= r.until;
			if (r.wait is AsyncOperation op) return op.done;
			if (r.wait is Coroutine c) return c.done;
			return true;
		}

		internal static void QueueDestroy(Object obj, float at) { destroyQueue.Add((obj, at)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				DestroyTree(go);
				go.transform.SetParentRaw(null);
			}
			else if (obj is Component c)
			{
				if (c is Transform) return;
				if (c is MonoBehaviour mb) Ending(mb);
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Ending(MonoBehaviour mb)
		{
			if (!mb.awoken) return;
			if (mb.enabled && mb.go.Running) Call(mb, "OnDisable", null);
			Call(mb, "OnDestroy", null);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) Ending(mb);
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		static List<MonoBehaviour> Scripts()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				if (go.Running)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb) all.Add(mb);
			return all;
		}

		static void CallAll(List<MonoBehaviour> scripts, string name)
		{
			foreach (MonoBehaviour mb in scripts)
				if (mb.started && mb.enabled && !mb.destroyed && mb.go.Running) Call(mb, name, null);
		}

		// Host: one frame of deltaTime seconds.
		public static void RunFrame(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (MonoBehaviour mb in Scripts())
			{
				if (mb.started || !mb.awoken || !mb.enabled || mb.destroyed || !mb.go.Running) continue;
				mb.started = true;
				MethodInfo start = FindMethod(mb.GetType(), "Start");
				if (start != null && Run(mb, start, null) is IEnumerator e) StartRoutine(mb, e);
			}
			List<MonoBehaviour> scripts = Scripts();
			// FixedUpdate is called once per frame with that frame's deltaTime, whereas Unity runs
			// it on a fixed timestep, zero or more times per frame.
			CallAll(scripts, "FixedUpdate");
			CallAll(scripts, "Update");
			foreach (Routine r in routines.ToArray())
			{
				if (r.dead || r.owner.destroyed || !r.owner.go.Running) r.dead = true;
				else if (Ready(r)) Step(r);
			}
			routines.RemoveAll(r => r.dead);
			// As in Unity, invokes run on inactive objects too; only destroying cancels them.
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.owner.destroyed) invokes.Remove(i);
				else if (Time.time >= i.at && invokes.Remove(i)) Call(i.owner, i.method, null);
			}
			// Triggers are tested once per frame, after Update, coroutines and invokes, whereas
			// Unity sends physics messages from its fixed-step loop, before Update.
			Physics.CheckTriggers();
			CallAll(Scripts(), "LateUpdate");
			foreach ((Object obj, float at) d in destroyQueue.ToArray())
			{
				if (Time.time < d.at) continue;
				destroyQueue.Remove(d);
				if (d.obj) DestroyNow(d.obj);
			}
			if (pendingLevel != null) BuildLevel();
			foreach ((string name, AsyncOperation op) a in pendingAdditive.ToArray())
			{
				pendingAdditive.Remove(a);
				Build(a.name);
				a.op.done = true;
			}
			Input.EndFrame();
		}

		static void BuildLevel()
		{
			string name = pendingLevel;
			pendingLevel = null;
			if (levels.FindIndex(l => l.name == name) >= 0)
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
			Build(name);
		}

		static void Build(string name)
		{
			int i = levels.FindIndex(l => l.name == name);
			if (i < 0) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
			Application.loadedLevelName = name;
			Defer(levels[i].build);
		}

		internal static void Quit()
		{
			QuitRequested = true;
			// Unlike Unity, which shuts the player down, nothing ends here: OnApplicationQuit goes
			// to scripts on running objects, prefs are saved, and the host has to read
			// QuitRequested.
			foreach (MonoBehaviour mb in Scripts()) Call(mb, "OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		// Host and tests: destroys everything and forgets levels, registered resources, prefs in memory, input and time.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			levels.Clear();
			pendingLevel = null;
			pendingAdditive.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			routines.Clear();
			pending.Clear();
			deferDepth = prefabDepth = 0;
			Time.frameCount = 0;
			Time.time = Time.deltaTime = 0f;
			Application.loadedLevelName = "";
			QuitRequested = false;
			Input.Reset();
			Physics.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
		}
	}
}
