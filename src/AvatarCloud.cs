using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class AvatarCloud : MonoBehaviour, IPointerDownHandler {
	public SmoothFollow smoothFollow;
	protected Avatar currentAvatar;
	protected Avatar avatarPrefab;
	protected bool dragging;
	protected Levitation levitation;

	protected virtual void Start() {
		levitation = GetComponentInChildren<Levitation>();
	}

	protected virtual void OnDestroy() {
	}

	public virtual void OnPointerDown(PointerEventData eventData) {
		throw new NotImplementedException("[fusion]");
	}

	protected virtual void SpawnAvatar() {
		throw new NotImplementedException("[fusion]");
	}

	protected virtual void SwapAvatar(AvatarSlot slot) {
	}

	protected void HandleSwap(Avatar avatar, bool b) {
		throw new NotImplementedException("[fusion]");
	}

	protected void SwapSound() {
		throw new NotImplementedException("[fusion]");
	}

	public void SetAvatarPrefab(Avatar avatar) {
		avatarPrefab = avatar;
	}
}
