using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Brings an avatar unlocked by the tower's height; it stays locked while the unlock shows, then its
/// avatar can be dragged onto a slot once.
/// </summary>
public class UnlockAvatarCloud : AvatarCloud {
	[SerializeField] private float unlockDuration = 2;

	public bool locked;

	public void Generate(Transform cloudSlot) {
		smoothFollow = GetComponent<SmoothFollow>();
		smoothFollow.SetTarget(cloudSlot);
		SpawnAvatar();
		StartCoroutine(Unlock());
	}

	private IEnumerator Unlock() {
		locked = true;
		yield return new WaitForSeconds(unlockDuration);
		locked = false;
	}

	public override void OnPointerDown(PointerEventData eventData) {
		if (!locked)
			base.OnPointerDown(eventData);
	}

	protected override void SwapAvatar(AvatarSlot slot) {
		Avatar prevAvatar = slot.Avatar;
		slot.Avatar = currentAvatar;
		currentAvatar = null;
		dragging = false;
		PlaceAvatar(slot.Avatar);

		if (prevAvatar != null)
			HandleSwap(prevAvatar, true);

		GameEventDispatcher.AvatarSwapped(slot.Avatar, prevAvatar);
		SwapSound();
		Pool.Destroy(gameObject);
	}
}
