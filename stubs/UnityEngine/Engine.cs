// Stand-in for the Unity 4 player loop: the object registry, lifecycle calls, frames, coroutines, Invoke, Destroy, Instantiate and level loading. The player's handle on the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// ---- the player's handle ----
		public static Action<string> Output = Console.WriteLine;
		public static void Print(string line) { Output(line); }
		/// <summary>
		/// Each Step advances game time by exactly this amount, unlike Unity, where the frame time
		/// follows the real clock.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		public static string DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share/GoBoots");
		public static string ResourcesRoot = Path.Combine(Path.GetDirectoryName(typeof(Engine).Assembly.Location), "Resources");
		public static Vector2 PointerPosition;
		public static bool PointerDown;
		public static GameObject PointerTarget;
		/// <summary>A second finger (the player's pinch): read only by TouchScript's two-finger ScaleGesture.</summary>
		public static Vector2 Pointer2Position;
		public static bool Pointer2Down;
		/// <summary>Called with Time.fixedDeltaTime after each round of FixedUpdate (the 2D physics step hooks here).</summary>
		public static Action<float> PhysicsStep;
		public static bool QuitRequested;
		/// <summary>Called at the end of every frame (the player watches popups here).</summary>
		public static Action FrameEnded;

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		static readonly List<string> sceneOrder = new List<string>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}
		public static bool HasScene(string name) { return scenes.ContainsKey(name); }
		public static void RegisterPrefab(string resourcePath, Func<GameObject> build) { prefabs[resourcePath] = build; }
		public static void Seed(int seed) { Random.seed = seed; }
		public static void KeyDown(KeyCode key) { Input.pressedKeys.Add(key); }
		public static void KeyboardText(string text) { TouchScreenKeyboard.Typed(text); }

		// ---- registry ----
		internal static int buildingAsset;
		internal static int loading;
		static readonly List<GameObject> all = new List<GameObject>();

		internal static void Created(GameObject g) { if (!g.isAsset) all.Add(g); }

		public static List<GameObject> SceneObjects()
		{
			List<GameObject> r = new List<GameObject>(all.Count);
			foreach (GameObject g in all) if (!g.destroyed) r.Add(g);
			return r;
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject g in all)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) { r.Add(g); continue; }
				foreach (Component c in g.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
			}
			return r;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
				if (t != null) return t;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types) if (t != null && t.Name == name) return t;
			}
			return null;
		}

		// ---- lifecycle ----
		class Life
		{
			public bool awoken, started, enabledCalled, startQueued;
		}
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Behaviour, Life> lives = new System.Runtime.CompilerServices.ConditionalWeakTable<Behaviour, Life>();
		static Life L(Behaviour b) { return lives.GetValue(b, _ => new Life()); }
		static readonly List<Behaviour> startQueue = new List<Behaviour>();

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static bool IsEngineBase(Type t) { return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object); }

		// a method by name on the script or its base classes, any visibility; 0 parameters or 1 (prefer 1 when a value is given)
		static MethodInfo FindMethod(Type type, string name, bool withValue)
		{
			Dictionary<string, MethodInfo> m;
			if (!methodCache.TryGetValue(type, out m)) methodCache[type] = m = new Dictionary<string, MethodInfo>();
			string key = name + (withValue ? "/1" : "/0");
			MethodInfo found;
			if (m.TryGetValue(key, out found)) return found;
			MethodInfo zero = null, one = null;
			for (Type t = type; t != null && !IsEngineBase(t) && zero == null && one == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (n == 0 && zero == null) zero = mi;
					else if (n == 1 && one == null) one = mi;
				}
			found = withValue ? (one ?? zero) : (zero ?? one);
			m[key] = found;
			return found;
		}

		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string where = "";
			MethodBase m = e.TargetSite;
			if (m != null && m.DeclaringType != null)
			{
				Type t = m.DeclaringType;
				string method = m.Name;
				if (t.Name.StartsWith("<") && t.DeclaringType != null) { method = t.Name.Substring(1, t.Name.IndexOf('>') - 1); t = t.DeclaringType; }
				System.Diagnostics.StackFrame f = new System.Diagnostics.StackTrace(e, true).GetFrame(0);
				int line = f == null ? 0 : f.GetFileLineNumber();
				where = " (at " + t.Name + "." + method + (line > 0 ? " line " + line : "") + ")";
			}
			// Prints one line naming the innermost exception, its method and first line number,
			// where Unity logs the full stack trace.
			Print("Exception: " + e.GetType().Name + ": " + e.Message + where);
		}

		// calls a method by name; returns its result; false-ish when missing
		internal static object CallByName(Behaviour b, string name, object value, bool withValue)
		{
			MethodInfo mi = FindMethod(b.GetType(), name, withValue);
			if (mi == null) return null;
			object[] args = null;
			if (mi.GetParameters().Length == 1)
			{
				Type pt = mi.GetParameters()[0].ParameterType;
				args = new object[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { return mi.Invoke(b, args); }
			catch (Exception e) { LogException(e); return null; }
		}

		static void Call(Behaviour b, string name)
		{
			MethodInfo mi = FindMethod(b.GetType(), name, false);
			if (mi == null || mi.GetParameters().Length != 0) return;
			object r;
			try { r = mi.Invoke(b, null); }
			catch (Exception e) { LogException(e); return; }
			IEnumerator e2 = r as IEnumerator;
			if (e2 != null && b is MonoBehaviour && name == "Start") StartCoroutine((MonoBehaviour)b, e2, null);
		}
		static bool Has(Behaviour b, string name)
		{
			MethodInfo mi = FindMethod(b.GetType(), name, false);
			return mi != null && mi.GetParameters().Length == 0;
		}

		// SendMessage: every script on the object, disabled ones too
		internal static bool Send(GameObject g, string name, object value)
		{
			if (g.destroyed || !g.activeInHierarchy) return true;
			bool any = false;
			foreach (Component c in g.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || c.destroyed || FindMethod(b.GetType(), name, value != null) == null) continue;
				any = true;
				CallByName(b, name, value, value != null);
			}
			return any;
		}

		static void Wake(Behaviour b)
		{
			Life l = L(b);
			if (b.destroyed) return;
			if (!l.awoken)
			{
				l.awoken = true;
				Call(b, "Awake");
				if (b.destroyed || !b.gameObject.activeInHierarchy) return;
			}
			if (b.enabled && !l.enabledCalled)
			{
				l.enabledCalled = true;
				Call(b, "OnEnable");
			}
			if (!l.started && !l.startQueued && b.enabled)
			{
				l.startQueued = true;
				startQueue.Add(b);
			}
		}

		static void WakeTree(GameObject g)
		{
			if (g.destroyed || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null) Wake(b);
				if (!g.activeInHierarchy) return;
			}
			foreach (Transform t in g.transform.children.ToArray()) WakeTree(t.gameObject);
		}

		static void SleepTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null) continue;
				Life l = L(b);
				if (l.enabledCalled)
				{
					l.enabledCalled = false;
					Call(b, "OnDisable");
				}
				if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, null, null);
			}
			foreach (Transform t in g.transform.children.ToArray())
				if (t.gameObject.activeSelf) SleepTree(t.gameObject);
		}

		internal static void Added(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || c.gameObject.isAsset || loading > 0 || !c.gameObject.activeInHierarchy) return;
			Wake(b);
		}

		internal static void ActiveChanged(GameObject g, bool now)
		{
			if (g.isAsset || loading > 0) return;
			if (now) WakeTree(g);
			else SleepTree(g);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.go == null || b.go.isAsset || loading > 0 || !b.go.activeInHierarchy) return;
			Life l = L(b);
			if (b.enabled) Wake(b);
			else if (l.enabledCalled)
			{
				l.enabledCalled = false;
				Call(b, "OnDisable");
			}
		}

		static void RunStarts()
		{
			while (true)
			{
				Behaviour ready = null;
				foreach (Behaviour b in startQueue)
					if (b.destroyed || (b.enabled && b.go.activeInHierarchy)) { ready = b; break; }
				if ((object)ready == null) return;
				startQueue.Remove(ready);
				if (ready.destroyed) continue;
				Life l = L(ready);
				l.started = true;
				l.startQueued = false;
				Call(ready, "Start");
			}
		}

		static List<Behaviour> Running()
		{
			List<Behaviour> r = new List<Behaviour>();
			foreach (GameObject g in all)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components)
				{
					Behaviour b = c as Behaviour;
					if (b != null && !b.destroyed && b.enabled) r.Add(b);
				}
			}
			return r;
		}

		static void CallAll(List<Behaviour> list, string name)
		{
			foreach (Behaviour b in list)
			{
				if (b.destroyed || !b.enabled || !b.go.activeInHierarchy || !L(b).started || !Has(b, name)) continue;
				Call(b, name);
			}
		}

		// ---- destroy ----
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();

		internal static void DestroyAtEndOfFrame(Object o)
		{
			if (o.destroyPending) return;
			o.destroyPending = true;
			pendingDestroy.Add(o);
		}
		internal static void DestroyLater(Object o, float t) { timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, o)); }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				if (g.activeInHierarchy && !g.isAsset) SleepTree(g);
				DestroyTree(g);
				Transform p = g.transform.parent;
				if (p != null) p.children.Remove(g.transform);
				all.Remove(g);
			}
			else if (c != null)
			{
				// Returns silently, whereas Unity refuses to destroy a Transform and logs an error
				// telling you to destroy the game object instead.
				if (c is Transform) return;
				Behaviour b = c as Behaviour;
				if (b != null)
				{
					Life l = L(b);
					if (l.enabledCalled) { l.enabledCalled = false; Call(b, "OnDisable"); }
					if (b is MonoBehaviour) { StopCoroutines((MonoBehaviour)b, null, null); CancelInvoke((MonoBehaviour)b, null); }
					if (l.awoken) Call(b, "OnDestroy");
				}
				c.destroyed = true;
				if (c.go != null) c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b is MonoBehaviour) { StopCoroutines((MonoBehaviour)b, null, null); CancelInvoke((MonoBehaviour)b, null); }
				if (b != null && L(b).awoken) Call(b, "OnDestroy");
			}
			foreach (Transform t in g.transform.children.ToArray()) DestroyTree(t.gameObject);
			foreach (Component c in g.components) c.destroyed = true;
			g.destroyed = true;
			all.Remove(g);
		}

		static void FlushDestroy()
		{
			for (int i = timedDestroy.Count - 1; i >= 0; i--)
				if (timedDestroy[i].Key <= Time.time)
				{
					DestroyAtEndOfFrame(timedDestroy[i].Value);
					timedDestroy.RemoveAt(i);
				}
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}

		// ---- coroutines ----
		static readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, methodName = name, routine = routine };
			if (routine == null) return co;
			if (owner.go == null || !owner.go.activeInHierarchy)
			{
				Print("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return co;
			}
			co.done = false;
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.Stop(); return; }
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { LogException(e); co.Stop(); return; }
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waitFor = y;
				co.resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		// phase: 0 = after Update, 1 = fixed step, 2 = end of frame
		static void ResumeCoroutines(int phase)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				object w = co.waitFor;
				bool ready;
				if (w is WaitForEndOfFrame) ready = phase == 2;
				else if (w is WaitForFixedUpdate) ready = phase == 1;
				else if (phase != 0) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= co.waitUntil && Time.frameCount >= co.resumeFrame;
				else if (w is Coroutine) ready = ((Coroutine)w).done;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else if (w is WWW) ready = ((WWW)w).isDone;
				else ready = Time.frameCount >= co.resumeFrame;
				if (ready) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)owner && (name == null || co.methodName == name) && (routine == null || co.routine == routine))
					co.Stop();
		}

		// ---- Invoke ----
		class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public float at, rate;
			public bool cancelled;
		}
		static readonly List<Invocation> invokes = new List<Invocation>();

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			invokes.Add(new Invocation { owner = owner, name = name, at = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			foreach (Invocation i in invokes)
				if (i.owner == (object)owner && (name == null || i.name == name)) i.cancelled = true;
			invokes.RemoveAll(i => i.cancelled);
		}
		internal static bool IsInvoking(MonoBehaviour owner, string name)
		{
			foreach (Invocation i in invokes)
				if (!i.cancelled && i.owner == (object)owner && (name == null || i.name == name)) return true;
			return false;
		}
		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.cancelled) continue;
				if (i.owner.destroyed) { i.cancelled = true; continue; }
				if (Time.time < i.at) continue;
				if (i.rate < 0f) i.cancelled = true;
				else i.at += Math.Max(i.rate, 0.0001f);
				CallByName(i.owner, i.name, null, false);
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		// ---- frames ----
		static float fixedAccum;

		public static void Step()
		{
			Time.BeginFrame(FrameTime);
			Input.BeginFrame();
			RunStarts();
			fixedAccum += FrameTime * Time.timeScale;
			while (fixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				fixedAccum -= Time.fixedDeltaTime;
				Time.inFixed = true;
				CallAll(Running(), "FixedUpdate");
				if (PhysicsStep != null)
				{
					try { PhysicsStep(Time.fixedDeltaTime); }
					catch (Exception e) { LogException(e); }
				}
				Time.inFixed = false;
				ResumeCoroutines(1);
			}
			RunStarts();
			CallAll(Running(), "Update");
			ResumeCoroutines(0);
			RunInvokes();
			CallAll(Running(), "LateUpdate");
			ResumeCoroutines(2);
			FlushDestroy();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
			Input.EndFrame();
			if (FrameEnded != null) FrameEnded();
		}

		public static void RunFor(float unscaledSeconds)
		{
			int frames = (int)Math.Round(unscaledSeconds / FrameTime);
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		// ---- levels ----
		static string pendingLevel;
		internal static void RequestLevel(string name) { pendingLevel = name; }
		internal static string LevelName(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null; }

		/// <summary>Loads a level now: destroys what is not DontDestroyOnLoad, runs the scene's builder, then Awake/OnEnable.</summary>
		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Print("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in SceneObjects())
				if (!g.destroyed && g.transform.parent == null && !g.keep) DestroyNow(g);
			for (int i = 0; i < sceneOrder.Count; i++)
				if (string.Equals(sceneOrder[i], name, StringComparison.OrdinalIgnoreCase)) { Application.levelName = sceneOrder[i]; Application.levelIndex = i; }
			loading++;
			try { build(); }
			catch (Exception e) { LogException(e); }
			finally { loading--; }
			Time.LevelLoaded();
			// Only Awake, OnEnable and the queued Start follow a load here; unlike Unity 4, no
			// OnLevelWasLoaded message is sent.
			foreach (GameObject g in SceneObjects())
				if (g.transform.parent == null) WakeTree(g);
			Print("[scene] " + Application.levelName + " loaded");
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Dictionary<Object, Object> none = new Dictionary<Object, Object>();
				CopyFields(original, copy, none, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			loading++;
			GameObject root;
			try
			{
				root = CloneTree(src, null, map);
				foreach (KeyValuePair<Object, Object> kv in map)
					if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, 0);
			}
			finally { loading--; }
			root.name = src.name + "(Clone)";
			if (position.HasValue) root.transform.localPosition = position.Value;
			if (rotation.HasValue) root.transform.localRotation = rotation.Value;
			if (loading == 0 && !root.isAsset) WakeTree(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name);
			map[src] = g;
			map[src.transform] = g.transform;
			g.tag = src.tag;
			g.layer = src.layer;
			g.hideFlags = src.hideFlags;
			if (!src.activeSelf) g.SetActive(false);
			if (parent != null) g.transform.SetParent(parent, false);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(copy);
				if (c is Behaviour) ((Behaviour)copy).SetEnabledQuiet(((Behaviour)c).enabled);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, g.transform, map);
			return g;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Copies private fields as well as public ones, unlike Unity's Instantiate,
					// which carries over only serialized fields; only NonSerialized, readonly and
					// delegate fields are skipped.
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					object v;
					if (CopyValue(f.GetValue(src), map, depth, out v)) f.SetValue(dst, v);
				}
		}

		static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, out object r)
		{
			r = v;
			if (v == null || v is string) return true;
			Object o = v as Object;
			if (o != null) { Object m; if (map.TryGetValue(o, out m)) r = m; return true; }
			Type t = v.GetType();
			if (t.IsValueType) return true;
			if (depth > 8 || v is Delegate) return false;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; CopyValue(a.GetValue(i), map, depth + 1, out e); copy.SetValue(e, i); }
				r = copy;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)v;
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) { object e; CopyValue(item, map, depth + 1, out e); copy.Add(e); }
				r = copy;
				return true;
			}
			if (t.IsSerializable && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object e;
						if (CopyValue(f.GetValue(v), map, depth + 1, out e)) f.SetValue(copy, e);
					}
				r = copy;
				return true;
			}
			return false;
		}

		/// <summary>Runs a prefab or asset builder: objects it creates are assets (not in the scene, never awake).</summary>
		public static GameObject BuildAsset(Func<GameObject> build)
		{
			buildingAsset++;
			try { return build(); }
			finally { buildingAsset--; }
		}
	}
}
