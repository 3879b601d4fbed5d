// Stand-in for Unity's coroutine yield instructions; EngineHost resumes them as the frames run.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
	}

	// Game time: scaled by Time.timeScale.
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// A nested routine that waits one frame at a time while keepWaiting holds.
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	// Unscaled time, the sum of the frames' seconds.
	public class WaitForSecondsRealtime : CustomYieldInstruction {
		readonly float time;
		double until = -1;

		public WaitForSecondsRealtime(float time) {
			this.time = time;
		}

		public override bool keepWaiting {
			get {
				if (until < 0) until = Time.unscaledClock + time;
				bool wait = Time.unscaledClock + 1e-6 < until;
				if (!wait) until = -1;
				return wait;
			}
		}
	}
}
