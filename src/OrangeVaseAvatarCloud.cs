/*
 * Holds one avatar that came from the orange vase on a cloud that trails a CloudSlot. The player
 * drags the avatar from here into an avatar slot. On a valid swap the avatar moves into the slot,
 * any avatar it replaces goes to HandleSwap, listeners are told, and the cloud returns to the
 * pool.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class OrangeVaseAvatarCloud : AvatarCloud {
	/// <summary>
	/// Starts as a no-op, so SwapAvatar can invoke it even if no listener was assigned.
	/// </summary>
	public Action<OrangeVaseAvatarCloud> RemoveFromCloudsDelegate = delegate(OrangeVaseAvatarCloud a) {};

	private bool greeting;
	private static int idleHash = Animator.StringToHash("Idle");

	private void Awake() {
	}

	protected override void Start() {
		base.Start();
	}

	public override void OnPointerDown(PointerEventData eventData) {
		if(greeting) {
			greeting = false;
			currentAvatar.GetComponent<Animator>().Play(idleHash, 0);
			GetComponent<Animator>().SetTrigger(idleHash);
		}
		base.OnPointerDown(eventData);
	}

	public void Generate(CloudSlot cloudSlot) {
		//set position
		smoothFollow = GetComponent<SmoothFollow>();
		smoothFollow.enabled = false;
		smoothFollow.SetTarget(cloudSlot.transform);
		smoothFollow.enabled = true;
		// Records this cloud on the slot.
		cloudSlot.cloud = gameObject;

		//add avatar
		SpawnAvatar();
		// Tagged after spawning, since SwapAvatar compares both id and origin.
		currentAvatar.origin = Avatar.Origin.orangeVase;
	}

	protected override void SpawnAvatar() {
		base.SpawnAvatar();
	}

	protected override void SwapAvatar(AvatarSlot slot) {
		Avatar prevAvatar = slot.Avatar;

		// Dropping onto a slot holding the same avatar id and origin only ends the drag, leaving
		// the cloud and its avatar in place.
		if(currentAvatar != null && slot.Avatar != null && 
			slot.Avatar.GetAvatarId() == currentAvatar.GetAvatarId() &&
			slot.Avatar.origin == currentAvatar.origin) {
			dragging = false;
			return;
		}

		slot.Avatar = currentAvatar;
		// Clearing currentAvatar before the cloud is destroyed keeps OnDestroy from destroying the
		// avatar now in the slot.
		currentAvatar = null;
		RemoveFromCloudsDelegate(this);

		if(prevAvatar != null)
			HandleSwap(prevAvatar, true);

		dragging = false;

		if(slot.Avatar != null) {
			slot.Avatar.art.GetComponent<Flippable>().SetDirection(Flippable.FlipDirection.Right);
			slot.Avatar.GetComponentInChildren<Collider>().enabled = true;
			slot.Avatar.RestoreSortingLayerAndOrder();
		}

		GameEventDispatcher.AvatarSwapped(slot.Avatar, prevAvatar);
		SwapSound();
		Pool.Destroy(gameObject);
	}

	/// <summary>
	/// Any avatar still on the cloud, one never placed in a slot, is destroyed with it.
	/// </summary>
	protected override void OnDestroy() {
		base.OnDestroy ();
		if(currentAvatar != null)
			Destroy(currentAvatar);
		currentAvatar = null;
	}
}
