// Stand-in for Unity's UnityEngine.Transform and RectTransform: the hierarchy and local values; position is
// parent position + localPosition (rotation and scale do not compose); no rendering.
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion rotation { get => localRotation; set => localRotation = value; }

		public Vector3 position {
			get => parentT == null ? localPosition : parentT.position + localPosition;
			set => localPosition = parentT == null ? value : value + parentT.position * -1f;
		}

		public Transform parent {
			get => parentT;
			set => SetParent(value);
		}

		public int childCount => children.Count;

		public void SetParent(Transform parent, bool worldPositionStays = true) {
			var world = position;
			parentT?.children.Remove(this);
			parentT = parent;
			parent?.children.Add(this);
			if (worldPositionStays) position = world;
			EngineHost.Refresh(gameObject);
		}

		public Transform GetChild(int index) => children[index];

		/// <summary>
		/// A root always gives 0 here, and SetSiblingIndex ignores roots; Unity orders root objects
		/// within their scene.
		/// </summary>
		public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);

		public void SetSiblingIndex(int index) {
			if (parentT == null) return;
			var list = parentT.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}
	}

	public class RectTransform : Transform {
		/// <summary>
		/// Here this is plain localPosition; Unity measures it from the anchors.
		/// </summary>
		public Vector3 anchoredPosition3D {
			get => localPosition;
			set => localPosition = value;
		}
	}
}
