// Stand-in for Unity's UnityEngine.GameObject: a named, activable holder of components; no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, dontDestroy;

		public GameObject(string name = "New Game Object") {
			this.name = name;
			Attach(new Transform());
			EngineHost.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

		/// <summary>
		/// Unity also sends OnEnable or OnDisable to the scripts on a change; here only a
		/// first-time Awake can follow.
		/// </summary>
		public void SetActive(bool value) {
			active = value;
			EngineHost.Refresh(this);
		}

		internal void Attach(Component c) {
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		// Adds the [RequireComponent] types first; Awake runs at once when the object is active.
		public Component AddComponent(Type componentType) {
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (Get(r.m_Type0) == null) AddComponent(r.m_Type0);
			}
			if (typeof(Transform).IsAssignableFrom(componentType)) {
				if (componentType == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransform(new RectTransform());
				return transform;
			}
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			EngineHost.Refresh(this);
			return c;
		}

		void ReplaceTransform(Transform t) {
			var old = transform;
			t.go = this;
			t.localPosition = old.localPosition;
			t.localRotation = old.localRotation;
			t.localScale = old.localScale;
			t.parentT = old.parentT;
			t.children = old.children;
			foreach (var child in t.children) child.parentT = t;
			if (t.parentT != null) t.parentT.children[t.parentT.children.IndexOf(old)] = t;
			components[0] = t;
		}

		internal Component Get(Type type) => components.Find(type.IsInstanceOfType);

		public T GetComponent<T>() {
			foreach (var c in components) if (c is T t) return t;
			return default(T);
		}

		public T[] GetComponents<T>() {
			var list = new List<T>();
			foreach (var c in components) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) return;
			foreach (var c in components) if (c is T t) list.Add(t);
			foreach (var child in transform.children) child.gameObject.Collect(list, includeInactive);
		}

		// Calls the method on every script of this object: with the value if it takes one parameter.
		public void SendMessage(string methodName, object value = null) {
			bool received = false;
			foreach (var c in components.ToArray()) {
				if (!(c is MonoBehaviour)) continue;
				var m = EngineHost.Find(c.GetType(), methodName, 1);
				if (m != null) EngineHost.Call(c, m, value);
				else if ((m = EngineHost.Find(c.GetType(), methodName, 0)) != null) EngineHost.Call(c, m);
				received |= m != null;
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
