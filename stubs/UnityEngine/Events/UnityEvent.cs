// Stand-in for Unity's UnityEngine.Events.UnityEvent: runtime listeners called in order.
using System.Collections.Generic;

namespace UnityEngine.Events {
	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			listeners.Add(call);
		}

		public void RemoveAllListeners() {
			listeners.Clear();
		}

		public void Invoke() {
			foreach (var call in listeners.ToArray()) {
				call();
			}
		}
	}
}
