// Stand-in for the engine's player loop: the objects of the loaded scenes, prefabs, the life cycle
// called by name, coroutines, Invoke, destruction at the end of the frame, scene loading, mouse
// events on what is under the mouse, and the frame loop paced to the wall clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// Runs a single-threaded imitation of the player. The host calls Reset, registers scene
	/// builders and prefabs, loads a first scene with LoadFirstScene, and then drives frames with
	/// RunFor. Objects created inside Build or Clone have their Awake and OnEnable held in
	/// pendingAwake until the nesting counter building drops back to zero, so all of a scene's
	/// objects exist before any Awake runs. Each frame feeds input through beforeFrame and starts
	/// new behaviours. It then runs fixed steps with physics until fixedTime catches up with time,
	/// followed by mouse events, Update, Invoke, coroutines, LateUpdate and end-of-frame
	/// coroutines. It ends with queued destruction and any scene load asked for during the frame.
	/// Life-cycle messages are looked up by name through reflection and cached per type.
	/// </summary>
	public static class Engine
	{
		internal static readonly object NoMethod = new object();

		static List<GameObject> objects = new List<GameObject>();
		static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static List<string> sceneOrder = new List<string>();
		internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static int building;
		static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static string pendingLevel;
		static List<KeyValuePair<string, AsyncOperation>> pendingAdditive = new List<KeyValuePair<string, AsyncOperation>>();
		static GameObject mouseOver, mousePressed;
		static Stopwatch clock;
		static double lastFrameAt;

		/// <summary>The data folder: PlayerPrefs, the persistent data path, the caches and the leaderboard.</summary>
		public static string DataFolder = ".data";
		/// <summary>The Resources/ folder the scripts load from.</summary>
		public static string ResourcesFolder = "Resources";
		/// <summary>The DLC server's folder (DLC_ROOT).</summary>
		public static string DlcFolder = Environment.GetEnvironmentVariable("DLC_ROOT") ?? "stubs/DLC";
		static Dictionary<string, Action> bundleScenes = new Dictionary<string, Action>();

		/// <summary>Every Debug line and scene load, in order.</summary>
		public static List<string> log = new List<string>();
		/// <summary>Also print the log lines as they happen.</summary>
		public static bool echo = true;
		/// <summary>Called at the start of every frame, before anything runs: the host feeds input here.</summary>
		public static Action beforeFrame;
		/// <summary>Frames are paced to the wall clock at this rate.</summary>
		public static int framesPerSecond = 60;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at, rate;
		}

		public static void Log(string line)
		{
			line = string.Format("[{0,7:F2}] {1}", Time.time, line);
			log.Add(line);
			if (echo) Console.WriteLine(line);
		}

		/// <summary>Forgets every object, scene, prefab and timer: a new start of the player.</summary>
		public static void Reset()
		{
			// As the player quits: everything is destroyed, with OnDisable and OnDestroy.
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); sceneBuilders.Clear(); bundleScenes.Clear(); Resources.Forget(); PlayerPrefs.Forget(); sceneOrder.Clear(); prefabs.Clear();
			pendingAwake.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			pendingAdditive.Clear(); pendingLevel = null; building = 0;
			mouseOver = mousePressed = null;
			log.Clear();
			clock = null;
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
		}

		public static void RegisterScene(string name, Action builder)
		{
			sceneBuilders[name] = builder;
			if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
		}
		/// <summary>A scene that only an asset bundle holds: loadable while a bundle that names it is loaded.</summary>
		public static void RegisterBundleScene(string name, Action builder) { bundleScenes[name] = builder; }
		internal static void OpenBundleScene(string name, bool open)
		{
			if (!open) { sceneBuilders.Remove(name); return; }
			if (bundleScenes.ContainsKey(name)) RegisterScene(name, bundleScenes[name]);
		}

		internal static bool HasScene(string name) { return sceneBuilders.ContainsKey(name); }

		/// <summary>Makes a prefab of the object: it leaves the scene, runs nothing, and Resources.Load finds it by path.</summary>
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			MarkPrefab(prefab);
			prefabs[path] = prefab;
		}

		/// <summary>Makes a prefab that a scene's fields point at, not loadable by path.</summary>
		public static GameObject Prefab(GameObject prefab)
		{
			MarkPrefab(prefab);
			return prefab;
		}
		static void MarkPrefab(GameObject go)
		{
			go.isPrefab = true;
			go.inScene = false;
			objects.Remove(go);
			foreach (Transform child in go.transform.children) MarkPrefab(child.gameObject);
		}

		/// <summary>Runs code that builds objects the way a scene file holds them: Awake waits until it is done.</summary>
		public static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally { building--; }
			if (building == 0) FlushAwake();
		}

		internal static void Register(GameObject go)
		{
			go.inScene = true;
			objects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return objects.Where(go => !go.destroyed).ToArray();
		}

		internal static Object[] FindAll(Type type, bool includeInactiveAndAssets)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in SceneObjects())
			{
				if (!includeInactiveAndAssets && !go.activeFlag) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				found.AddRange(go.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed));
			}
			if (includeInactiveAndAssets)
			{
				found.AddRange(prefabs.Values.Where(p => type.IsInstanceOfType(p)));
				found.AddRange(Resources.loaded.Where(a => type.IsInstanceOfType(a) && !a.destroyed));
			}
			return found.ToArray();
		}

		static bool Live(GameObject go) { return go.inScene && !go.isPrefab && !go.destroyed; }

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !Live(c.gameObject)) return;
			if (building > 0) pendingAwake.Add(mb);
			else if (c.gameObject.activeFlag) AwakeAndEnable(mb);
		}

		static void FlushAwake()
		{
			while (pendingAwake.Count > 0)
			{
				MonoBehaviour[] batch = pendingAwake.ToArray();
				pendingAwake.Clear();
				foreach (MonoBehaviour mb in batch)
					if (Live(mb.gameObject) && mb.gameObject.activeFlag && !mb.destroyed) AwakeAndEnable(mb);
			}
		}

		static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null, false);
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeFlag) Call(mb, "OnEnable", null, false);
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (!Live(go)) return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (go.activeFlag)
				{
					if (building > 0) pendingAwake.Add(mb);
					else AwakeAndEnable(mb);
				}
				else
				{
					if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null, false);
					StopCoroutines(mb, null);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || !Live(b.gameObject) || !b.gameObject.activeFlag) return;
			Call(mb, b.enabled ? "OnEnable" : "OnDisable", null, false);
		}

		// The engine finds its messages by name on any method, public or private, of the class or
		// its bases; a method that returns IEnumerator starts as a coroutine.
		static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			string key = type.FullName + ":" + name + ":" + withArgument;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).ToArray();
				if (candidates.Length > 0)
					found = withArgument ? candidates[candidates.Length - 1] : candidates[0];
			}
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls a method by name; returns NoMethod when there is none, else what it returned.</summary>
		internal static object Call(MonoBehaviour mb, string name, object value, bool startCoroutine)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, value != null);
			if (m == null) return NoMethod;
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (value != null && !pt.IsInstanceOfType(value))
				{
					try { value = Convert.ChangeType(value, pt); }
					catch (Exception) { Debug.LogError(name + " takes a " + pt.Name + ", not " + value); return null; }
				}
				args = new object[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			object result;
			try { result = m.Invoke(mb, args); }
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
				return null;
			}
			if (result is IEnumerator && (startCoroutine || IsMessage(name)))
			{
				StartCoroutine(mb, (IEnumerator)result, null);
			}
			return result;
		}
		static bool IsMessage(string name)
		{
			return name == "Start" || name == "OnLevelWasLoaded" || name.StartsWith("OnTrigger") || name.StartsWith("OnMouse");
		}

		// Coroutines.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeFlag)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)) co.finished = true;
			coroutines.RemoveAll(co => co.finished);
		}

		static void Step(Coroutine co)
		{
			co.waitingOn = null;
			while (!co.finished)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
					moved = false;
					co.stack.Clear();
				}
				if (co.finished) break;
				if (!moved)
				{
					if (co.stack.Count > 0) co.stack.Pop();
					if (co.stack.Count == 0) { co.finished = true; break; }
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator) { co.stack.Push((IEnumerator)current); continue; }
				if (current is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
				co.waitingOn = current;
				break;
			}
			if (co.finished) coroutines.Remove(co);
		}

		static bool Ready(Coroutine co, Type phase)
		{
			object w = co.waitingOn;
			if (phase != null || w is WaitForEndOfFrame || w is WaitForFixedUpdate) return w != null && w.GetType() == phase;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt;
			if (w is Coroutine) return ((Coroutine)w).finished;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		static void RunCoroutines(Type phase)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.finished || co.owner.destroyed) { co.finished = true; coroutines.Remove(co); continue; }
				if (Ready(co, phase)) Step(co);
			}
		}

		// Invoke and InvokeRepeating.
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.OrderBy(i => i.at).ToArray())
			{
				if (!invokes.Contains(inv)) continue;
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (inv.at > Time.time) continue;
				if (inv.rate < 0) invokes.Remove(inv);
				else inv.at += Math.Max(inv.rate, 0.001f);
				Call(inv.owner, inv.method, null, true);
			}
		}

		// Destruction happens at the end of the frame.
		internal static void QueueDestroy(Object obj, float delay)
		{
			if ((object)obj != null) destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				if (mouseOver == (object)go) mouseOver = null;
				if (mousePressed == (object)go) mousePressed = null;
			}
			else if (obj is Component)
			{
				// Destroying a Transform here destroys its whole game object, whereas Unity
				// refuses, logs that a Transform component can't be destroyed, and leaves the
				// object in place.
				if (obj is Transform) { DestroyNow(((Component)obj).gameObject); return; }
				DestroyComponent((Component)obj);
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken && Live(c.gameObject))
			{
				if (mb.enabled && c.gameObject.activeFlag) Call(mb, "OnDisable", null, false);
				Call(mb, "OnDestroy", null, false);
			}
			if (mb != null)
			{
				StopCoroutines(mb, null);
				CancelInvoke(mb, null);
			}
			c.destroyed = true;
		}

		// Instantiate: copies a hierarchy the way the engine serializes it.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			// Anything that is neither a GameObject nor a Component comes back as the same
			// instance in this stub, whereas Unity's Instantiate makes a copy of any Object, such
			// as a ScriptableObject or a material.
			if (source == null) return original;
			Dictionary<object, object> map = new Dictionary<object, object>();
			building++;
			GameObject copy;
			try
			{
				copy = CopyHierarchy(source, map);
				copy.transform.localPosition = position ?? source.transform.position;
				copy.transform.localRotation = rotation ?? source.transform.rotation;
				copy.transform.localScale = source.transform.localScale;
				foreach (KeyValuePair<object, object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform)) Serialization.CopyFields(pair.Key, pair.Value, map);
				foreach (Component c in map.Values.OfType<MonoBehaviour>())
					if (!c.destroyed) ComponentAdded(c);
			}
			finally { building--; }
			if (building == 0) FlushAwake();
			return (Object)map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name + (source.transform.parent == null ? "(Clone)" : ""));
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeFlag = source.activeFlag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CopyHierarchy(child.gameObject, map);
				childCopy.transform.parent = copy.transform;
				childCopy.transform.localPosition = child.localPosition;
				childCopy.transform.localRotation = child.localRotation;
				childCopy.transform.localScale = child.localScale;
			}
			return copy;
		}

		// Scenes.
		internal static void LoadLevel(string name)
		{
			if (!HasScene(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = name;
		}
		internal static void LoadLevel(int index)
		{
			if (index < 0 || index >= sceneOrder.Count) { Debug.LogError("Level " + index + " couldn't be loaded."); return; }
			LoadLevel(sceneOrder[index]);
		}
		internal static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			if (!HasScene(name)) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else pendingAdditive.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		/// <summary>Loads a scene at once, the way the player loads its first scene.</summary>
		public static void LoadFirstScene(string name)
		{
			LoadLevel(name);
			if (pendingLevel != null) DoLoad(pendingLevel, false);
			pendingLevel = null;
			DestroyDue();
		}

		static void DoLoad(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
				Application.loadedLevel = sceneOrder.IndexOf(name);
				Application.loadedLevelName = name;
				Time.levelLoadedAt = Time.time;
			}
			Log("scene loaded: " + name + (additive ? " (additive)" : ""));
			Build(sceneBuilders[name]);
			if (!additive)
			{
				foreach (GameObject go in SceneObjects())
					if (go.activeFlag)
						foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
							if (!mb.destroyed) Call(mb, "OnLevelWasLoaded", Application.loadedLevel, false);
			}
		}

		// The frame loop.
		public static void RunFor(float seconds)
		{
			if (clock == null) { clock = Stopwatch.StartNew(); lastFrameAt = 0; }
			float end = Time.realtimeSinceStartup + seconds;
			while (Time.realtimeSinceStartup < end) Frame();
		}

		static void Frame()
		{
			double frame = 1.0 / framesPerSecond;
			double wait = lastFrameAt + frame - clock.Elapsed.TotalSeconds;
			if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
			double now = clock.Elapsed.TotalSeconds;
			// The step is capped at 0.1 s, and realtimeSinceStartup advances by that capped step
			// instead of by the wall clock, so after a stall it falls behind real time and RunFor
			// lasts longer than asked. In Unity, realtimeSinceStartup reports real elapsed time
			// and only deltaTime is capped, by maximumDeltaTime.
			float realDelta = (float)Math.Min(now - lastFrameAt, 0.1);
			lastFrameAt = now;
			Time.realtimeSinceStartup += realDelta;
			Time.deltaTime = realDelta * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;

			if (beforeFrame != null) beforeFrame();
			Input.BeginFrame();

			StartPending();
			float frameTime = Time.time, frameDelta = Time.deltaTime;
			while (Time.fixedTime + Time.fixedDeltaTime <= frameTime)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.time = Time.fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Running()) Call(mb, "FixedUpdate", null, false);
				Physics.Step(objects);
				RunCoroutines(typeof(WaitForFixedUpdate));
			}
			Time.time = frameTime;
			Time.deltaTime = frameDelta;

			MouseEvents();

			StartPending();
			foreach (MonoBehaviour mb in Running()) if (mb.started) Call(mb, "Update", null, false);
			RunInvokes();
			RunCoroutines(null);
			foreach (MonoBehaviour mb in Running()) if (mb.started) Call(mb, "LateUpdate", null, false);
			RunCoroutines(typeof(WaitForEndOfFrame));

			DestroyDue();

			foreach (KeyValuePair<string, AsyncOperation> additive in pendingAdditive.ToArray())
			{
				pendingAdditive.Remove(additive);
				DoLoad(additive.Key, true);
				additive.Value.isDone = true;
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				DoLoad(level, false);
			}
			// What the new scene's Awakes destroyed goes before the next frame.
			DestroyDue();
		}

		// Start comes before a behaviour's first FixedUpdate or Update.
		static void StartPending()
		{
			MonoBehaviour[] toStart;
			while ((toStart = Running().Where(mb => !mb.started).ToArray()).Length > 0)
				foreach (MonoBehaviour mb in toStart)
				{
					mb.started = true;
					Call(mb, "Start", null, false);
				}
		}

		static void DestroyDue()
		{
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
		}

		static MonoBehaviour[] Running()
		{
			List<MonoBehaviour> running = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeFlag || go.destroyed) continue;
				foreach (Component c in go.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.enabled && mb.awoken && !mb.destroyed) running.Add(mb);
				}
			}
			return running.ToArray();
		}

		// OnMouseDown goes to what is under the mouse when the button goes down, OnMouseUp to that
		// same object when it comes up, OnMouseExit to what the mouse leaves.
		static void MouseEvents()
		{
			// Only OnMouseExit, OnMouseDown and OnMouseUp are sent in this stub, whereas Unity
			// also sends OnMouseEnter, OnMouseOver, OnMouseDrag and OnMouseUpAsButton.
			GameObject over = null;
			GUIElement element = GUILayer.TopElementAt(Input.mousePosition);
			if (element != null) over = element.gameObject;
			else if (Camera.main != null)
			{
				RaycastHit hit;
				if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)) over = hit.collider.gameObject;
			}
			if (mouseOver != (object)over)
			{
				if (mouseOver != null) mouseOver.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
				mouseOver = over;
			}
			if (Input.GetMouseButtonDown(0) && over != null)
			{
				mousePressed = over;
				over.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			}
			if (Input.GetMouseButtonUp(0) && mousePressed != null)
			{
				GameObject pressed = mousePressed;
				mousePressed = null;
				pressed.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
