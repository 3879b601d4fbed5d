// Stand-in for Unity's Animator, ParticleSystem, Renderer, SpriteRenderer, Collider, Camera, Canvas and
// CanvasGroup: plain holders of what is set on them; no rendering, physics or animation.
using System.Collections.Generic;

namespace UnityEngine {
	// Keeps its triggers and bools (read back with GetBool) and the state put in by Play.
	public class Animator : Behaviour {
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		AnimatorStateInfo state;

		public static int StringToHash(string name) {
			int h = -2128831035;
			foreach (char ch in name) h = (h ^ ch) * 16777619;
			return h;
		}

		public void SetTrigger(int id) => bools[id] = true;
		public void SetBool(int id, bool value) => bools[id] = value;
		public bool GetBool(string name) => bools.TryGetValue(StringToHash(name), out var b) && b;

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) {
			state = new AnimatorStateInfo { hash = stateNameHash, normalizedTime = normalizedTime };
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => Play(StringToHash(stateName), layer, normalizedTime);

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => state;
	}

	public struct AnimatorStateInfo {
		internal int hash;

		public float normalizedTime { get; internal set; }

		public bool IsName(string name) => hash == Animator.StringToHash(name);
	}

	public class ParticleSystem : Component {
		public Color startColor { get; set; } = Color.white;
		public MainModule main => new MainModule { system = this };
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;

		public struct MainModule {
			internal ParticleSystem system;

			public MinMaxGradient startColor {
				get => system.startColor;
				set => system.startColor = value.color;
			}
		}

		public struct MinMaxGradient {
			public Color color;

			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
		}
	}

	public class Renderer : Component {
		public Material material { get; set; }
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}

	// Camera.main is the first enabled camera of the active objects. The view is a 10 x 10 world-unit square
	// centred on the camera (Unity's default orthographic size on a square view); z is the depth in front of it.
	public class Camera : Behaviour {
		public float orthographicSize { get; set; } = 5f;

		public static Camera main {
			get {
				foreach (var go in EngineHost.objects) {
					var c = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 position) {
			var p = position + transform.position * -1f;
			return new Vector3(p.x / 10f + 0.5f, p.y / 10f + 0.5f, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return transform.position + new Vector3((position.x / Screen.width - 0.5f) * 10f, (position.y / Screen.height - 0.5f) * 10f, position.z);
		}
	}

	// A screen-space canvas covering the whole screen.
	public class Canvas : Behaviour {
		public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
	}

	public class CanvasGroup : Behaviour {
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}
