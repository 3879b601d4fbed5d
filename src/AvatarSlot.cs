using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A place that holds one avatar; an avatar set on it stands on the slot.
/// </summary>
public class AvatarSlot : MonoBehaviour {
	/// <summary>
	/// How near a dropped cloud must be to land its avatar here.
	/// </summary>
	private const float DROP_DISTANCE = 1;

	private static readonly List<AvatarSlot> slots = new List<AvatarSlot>();

	private Avatar avatar;

	public Avatar Avatar {
		get { return avatar; }
		set {
			avatar = value;
			if (avatar != null) {
				avatar.transform.SetParent(transform, false);
				avatar.transform.localPosition = Vector3.zero;
			}
		}
	}

	private void Awake() {
		slots.Add(this);
	}

	private void OnDestroy() {
		slots.Remove(this);
	}

	public bool IsFree() {
		return Avatar == null;
	}

	/// <summary>
	/// The active slot nearest to a position within the drop distance, or null.
	/// </summary>
	public static AvatarSlot GetSlotAt(Vector3 position) {
		AvatarSlot nearest = null;
		float nearestDistance = DROP_DISTANCE;
		foreach (AvatarSlot slot in slots) {
			if (!slot.gameObject.activeInHierarchy)
				continue;
			float dx = slot.transform.position.x - position.x;
			float dy = slot.transform.position.y - position.y;
			float distance = (float)System.Math.Sqrt(dx * dx + dy * dy);
			if (distance <= nearestDistance) {
				nearest = slot;
				nearestDistance = distance;
			}
		}
		return nearest;
	}
}
