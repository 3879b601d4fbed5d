// Stand-in for Unity's UnityEngine.Object: names, cloning, deferred destruction and Unity's null test; no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string m_name = "";

		public virtual string name { get => m_name; set => m_name = value; }

		static bool Alive(Object o) => (object)o != null && !o.destroyed;

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object x, Object y) => (object)x == null || (object)y == null ? !Alive(x) && !Alive(y) : ReferenceEquals(x, y);
		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object exists) => Alive(exists);
		public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;
		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		// Clones the whole hierarchy of a GameObject (or of a component's GameObject) with its components' serialized
		// fields; references into the hierarchy point at the clones. Other objects (assets) are copied member by member.
		public static Object Instantiate(Object original) {
			var comp = original as Component;
			var src = original as GameObject ?? comp?.gameObject;
			if (src == null) {
				var copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			foreach (var pair in new List<KeyValuePair<object, object>>(map)) {
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
			}
			EngineHost.Refresh(root);
			return comp != null ? (Object)map[comp] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map) {
			var go = new GameObject(src.name) { active = src.active };
			if (src.transform is RectTransform) go.AddComponent(typeof(RectTransform));
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			go.transform.parentT = parent;
			parent?.children.Add(go.transform);
			foreach (var c in src.components) {
				if (!(c is Transform)) go.Attach((Component)(map[c] = Activator.CreateInstance(c.GetType(), true)));
			}
			foreach (var child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		// The fields Unity serializes; the others keep the clone's own initialiser. The stand-in's own classes (Animator,
		// UnityEvent, ...) stand for the engine's native data: every field of theirs is copied but the engine's own
		// bookkeeping (Object, Component). Delegates keep the clone's own value.
		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map) {
			for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (t.Assembly != typeof(Object).Assembly && !Serialized(f)) continue;
					var v = f.GetValue(src);
					if (!(v is Delegate)) f.SetValue(dst, CopyValue(v, map));
				}
			}
		}

		// Public or [SerializeField], not [NonSerialized] or readonly, of a type Unity serializes.
		static bool Serialized(FieldInfo f) {
			if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) return false;
			var t = f.FieldType;
			if (t.IsArray && t.GetArrayRank() == 1) t = t.GetElementType();
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
			return SerializedType(t);
		}

		// Primitives, enums, strings, engine objects and types, and the project's [Serializable] classes and structs but
		// collections and delegates.
		static bool SerializedType(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
				&& !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<object, object> map) {
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Object) return v;
			if (v is Delegate) return null;
			var t = v.GetType();
			if (v is Array a && a.Rank == 1) {
				var n = (Array)a.Clone();
				map[v] = n;
				for (int i = 0; i < n.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList list && t.IsGenericType) {
				var n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (var e in list) if (!(e is Delegate)) n.Add(CopyValue(e, map));
				return n;
			}
			if (v is IDictionary dict && t.IsGenericType) {
				var n = (IDictionary)Activator.CreateInstance(t);
				map[v] = n;
				foreach (DictionaryEntry e in dict) n[e.Key] = CopyValue(e.Value, map);
				return n;
			}
			// Plain serializable data (and the stand-in's own, e.g. UnityEvent) is copied onto a new one made as its
			// constructor makes it; anything else a stand-in's field holds (services) is shared.
			if (v is Array || (!t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(Object).Assembly)) return v;
			var o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			map[v] = o;
			CopyFields(v, o, t, map);
			return o;
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) {
			if (obj) EngineHost.doomed.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			foreach (var go in EngineHost.objects) {
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components) if (c is T t) return t;
			}
			return null;
		}
	}
}
