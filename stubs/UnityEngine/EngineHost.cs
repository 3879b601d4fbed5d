// Host hooks of the Unity stand-in (not Unity API): the frame loop, the scripts' lifecycle by reflection,
// coroutines, destruction, scene loads, keys, application messages and the platform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static partial class EngineHost {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static string pendingScene;
		static Action<string> sceneBuilder;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// What the scripts threw; like Unity, the engine logs it and goes on.
		public static List<Exception> Errors { get; } = new List<Exception>();

		public static void SetPlatform(RuntimePlatform platform) => Application.platformValue = platform;

		// The device's memory in MB that SystemInfo.systemMemorySize reports until Reset.
		public static void SetSystemMemorySize(int megabytes) => SystemInfo.memorySize = megabytes;

		// Input.GetKeyDown(key) is true during the next frame.
		public static void PressKey(KeyCode key) => Input.pressed.Add(key);

		// SceneManager.LoadScene(name) calls it to build the scene's objects.
		public static void SetSceneBuilder(Action<string> builder) => sceneBuilder = builder;

		public static void SendApplicationPause(bool paused) {
			foreach (var m in Scripts()) if (m.awoken) Send(m, "OnApplicationPause", paused);
		}

		public static void SendApplicationQuit() {
			foreach (var m in Scripts()) if (m.awoken) Send(m, "OnApplicationQuit");
		}

		// One frame of the given (unscaled) seconds: scene load, Start, Update, coroutines, LateUpdate,
		// end-of-frame coroutines, then the destroys.
		public static void Frame(float seconds) {
			Time.frameCount++;
			Time.unscaledDeltaTime = seconds;
			// Unity caps deltaTime at Time.maximumDeltaTime, but here a long frame passes in full
			// to deltaTime and the clock.
			Time.deltaTime = seconds * Time.timeScale;
			Time.unscaledClock += seconds;
			Time.clock += Time.deltaTime;
			Input.down = new HashSet<KeyCode>(Input.pressed);
			Input.pressed.Clear();
			if (pendingScene != null) LoadScene();
			for (bool again = true; again;) {
				again = false;
				foreach (var m in Scripts()) {
					if (m.started || !m.awoken || !Live(m)) continue;
					m.started = again = true;
					if (Send(m, "Start") is IEnumerator routine) m.StartCoroutine(routine);
				}
			}
			foreach (var m in Scripts()) if (m.started && Live(m)) Send(m, "Update");
			Resume(false);
			foreach (var m in Scripts()) if (m.started && Live(m)) Send(m, "LateUpdate");
			Resume(true);
			while (doomed.Count > 0) {
				var list = doomed.ToArray();
				doomed.Clear();
				foreach (var o in list) DestroyNow(o);
			}
			Input.down.Clear();
		}

		// Destroys every object at once (OnDestroy runs) and resets Time, keys, the device's memory and the pending scene load.
		public static void Reset() {
			foreach (var go in objects.ToArray()) if (go.transform.parentT == null) DestroyNow(go);
			objects.Clear();
			coroutines.Clear();
			doomed.Clear();
			Errors.Clear();
			Input.pressed.Clear();
			Input.down.Clear();
			pendingScene = null;
			SceneManager.active = "";
			Time.clock = Time.unscaledClock = 0;
			Time.frameCount = 0;
			Time.deltaTime = Time.unscaledDeltaTime = 0f;
			Time.timeScale = 1f;
			SystemInfo.memorySize = null;
		}

		static List<MonoBehaviour> Scripts() {
			var list = new List<MonoBehaviour>();
			foreach (var go in objects) foreach (var c in go.components) if (c is MonoBehaviour m) list.Add(m);
			return list;
		}

		static bool Live(MonoBehaviour m) => !m.destroyed && m.enabled && m.go.activeInHierarchy;

		static void LoadScene() {
			var name = pendingScene;
			pendingScene = null;
			foreach (var go in objects.ToArray()) if (go.transform.parentT == null && !go.dontDestroy) DestroyNow(go);
			sceneBuilder?.Invoke(name);
			try {
				SceneManager.Loaded(name);
			} catch (Exception e) {
				Fail(e);
			}
		}

		// Awake for the scripts that are now active for the first time; coroutines of inactive objects stop.
		internal static void Refresh(GameObject go) {
			Awaken(go);
			foreach (var c in coroutines) if (!c.owner.go.activeInHierarchy) c.done = true;
		}

		static void Awaken(GameObject go) {
			foreach (var c in go.components.ToArray()) {
				if (c is MonoBehaviour && !c.awoken && !c.destroyed && go.activeInHierarchy) {
					c.awoken = true;
					// Only Awake is sent here; Unity follows it with OnEnable, which this host
					// never calls.
					Send(c, "Awake");
				}
			}
			foreach (var t in go.transform.children.ToArray()) Awaken(t.gameObject);
		}

		static void DestroyNow(Object o) {
			if (o.destroyed) return;
			if (o is GameObject go) {
				foreach (var t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
				foreach (var c in go.components.ToArray()) Kill(c);
				go.transform.parentT?.children.Remove(go.transform);
				objects.Remove(go);
			} else if (o is Component c) {
				// Unity logs an error when a Transform is destroyed, but here the call is dropped
				// silently.
				if (c is Transform) return;
				Kill(c);
				c.go.components.Remove(c);
			}
			o.destroyed = true;
		}

		static void Kill(Component c) {
			// Unity sends OnDisable before OnDestroy; here OnDestroy runs alone.
			if (c.awoken) Send(c, "OnDestroy");
			c.destroyed = true;
		}

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		// Runs the routine to its next wait; a yielded IEnumerator (or CustomYieldInstruction) runs nested.
		static void Step(Coroutine c) {
			c.frame = Time.frameCount;
			c.wait = null;
			while (!c.done) {
				if (c.stack.Count == 0) {
					c.done = true;
					return;
				}
				var e = c.stack.Peek();
				bool more;
				try {
					more = e.MoveNext();
				} catch (Exception ex) {
					Fail(ex);
					c.done = true;
					return;
				}
				if (!more) {
					c.stack.Pop();
					continue;
				}
				var y = e.Current;
				if (y is IEnumerator nested) {
					c.stack.Push(nested);
					continue;
				}
				if (y is Coroutine k && k.done) continue;
				c.wait = y;
				if (y is WaitForSeconds w) c.until = Time.clock + w.seconds;
				return;
			}
		}

		static void Resume(bool endOfFrame) {
			foreach (var c in coroutines.ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) {
					c.done = true;
					continue;
				}
				if (c.wait is WaitForEndOfFrame != endOfFrame || (!endOfFrame && c.frame == Time.frameCount)) continue;
				if (c.wait is WaitForSeconds && Time.clock + 1e-6 < c.until) continue;
				if (c.wait is Coroutine k && !k.done) continue;
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static MethodInfo Find(Type type, string name, int argc) {
			if (methods.TryGetValue((type, name, argc), out var found)) return found;
			for (var t = type; t != null && found == null; t = t.BaseType) {
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) {
						found = m;
						break;
					}
				}
			}
			return methods[(type, name, argc)] = found;
		}

		internal static object Call(object target, MethodInfo m, params object[] args) {
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Fail(e.InnerException);
			} catch (ArgumentException e) {
				Fail(e);
			}
			return null;
		}

		static object Send(object target, string name, params object[] args) {
			var m = Find(target.GetType(), name, args.Length);
			return m == null ? null : Call(target, m, args);
		}

		static void Fail(Exception e) {
			Errors.Add(e);
			Debug.LogError(e);
		}
	}
}
