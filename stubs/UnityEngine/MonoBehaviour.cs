// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour; EngineHost calls the scripts'
// lifecycle methods by reflection, as Unity does.
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go?.name; set => go.name = value; }

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

		public T GetComponentInParent<T>() {
			for (var t = transform; t != null; t = t.parentT) {
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		// Runs the routine up to its first yield now; the rest follows the frames.
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.Run(this, routine);

		public void StopCoroutine(Coroutine routine) {
			if (routine != null) routine.done = true;
		}

		public void StopAllCoroutines() {
			foreach (var c in EngineHost.coroutines) if (c.owner == this) c.done = true;
		}
	}
}
