using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A cloud carrying an avatar made from its prefab. Pressing it starts a drag, the cloud follows the
/// pointer, and letting go over an avatar slot hands the avatar to SwapAvatar.
/// </summary>
public class AvatarCloud : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {
	private const string SWAP_SFX = "sfx_avatar_swap";

	public SmoothFollow smoothFollow;
	protected Avatar currentAvatar;
	protected Avatar avatarPrefab;
	protected bool dragging;
	protected Levitation levitation;

	private Vector3 dragStart;

	protected virtual void Start() {
		levitation = GetComponentInChildren<Levitation>();
	}

	protected virtual void OnDestroy() {
	}

	public virtual void OnPointerDown(PointerEventData eventData) {
		if (currentAvatar == null)
			return;

		dragging = true;
		dragStart = transform.position;
		if (smoothFollow != null)
			smoothFollow.enabled = false;
	}

	public void OnDrag(PointerEventData eventData) {
		if (!dragging)
			return;

		Vector3 position = Camera.main.ScreenToWorldPoint(eventData.position);
		position.z = transform.position.z;
		transform.position = position;
	}

	/// <summary>
	/// A drop that places nothing sends the cloud back: to its target if it follows one, else to
	/// where the drag started.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData) {
		if (!dragging)
			return;

		AvatarSlot slot = AvatarSlot.GetSlotAt(transform.position);
		if (slot != null)
			SwapAvatar(slot);

		dragging = false;
		if (smoothFollow != null)
			smoothFollow.enabled = true;
		else
			transform.position = dragStart;
	}

	/// <summary>
	/// The avatar sits on the cloud and cannot be tapped until it is placed.
	/// </summary>
	protected virtual void SpawnAvatar() {
		currentAvatar = Pool.Instantiate(avatarPrefab.gameObject).GetComponent<Avatar>();
		currentAvatar.transform.SetParent(transform, false);
		currentAvatar.transform.localPosition = Vector3.zero;
		currentAvatar.GetComponentInChildren<Collider>().enabled = false;
	}

	protected virtual void SwapAvatar(AvatarSlot slot) {
	}

	/// <summary>
	/// Readies an avatar just set on a slot: facing right, tappable, drawn in its own order.
	/// </summary>
	protected void PlaceAvatar(Avatar avatar) {
		avatar.art.GetComponent<Flippable>().SetDirection(Flippable.FlipDirection.Right);
		avatar.GetComponentInChildren<Collider>().enabled = true;
		avatar.RestoreSortingLayerAndOrder();
	}

	/// <summary>
	/// The avatar a drop displaced goes back where avatars come from, taken away on a cloud when
	/// animated.
	/// </summary>
	protected void HandleSwap(Avatar avatar, bool animated) {
		ReturnAvatar(avatar);
		if (animated) {
			AvatarCloudFactory.Instance.CreateCloudAvatarKiller(avatar);
		} else {
			Pool.Destroy(avatar.gameObject);
		}
	}

	protected virtual void ReturnAvatar(Avatar avatar) {
	}

	protected void SwapSound() {
		AkSoundEngine.PostEvent(SWAP_SFX, gameObject);
	}

	public void SetAvatarPrefab(Avatar avatar) {
		avatarPrefab = avatar;
	}
}
