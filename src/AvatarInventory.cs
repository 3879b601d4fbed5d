using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The row of clouds above the fusion platform, one per unlocked avatar, with the cart of the
/// avatars bought for the next fuse.
/// </summary>
public class AvatarInventory : MonoBehaviour {
	private const float FADE_DURATION = 0.3f;

	public ShoppingCart shoppingCart;

	[SerializeField] private BlueVaseAvatarCloud cloudPrefab;
	[SerializeField] private float cloudSpacing = 2;

	private List<BlueVaseAvatarCloud> clouds = new List<BlueVaseAvatarCloud>();

	public void Close() {
		Destroy(gameObject);
	}

	public void Deploy() {
		shoppingCart = new ShoppingCart();

		List<Avatar> avatars = UnlockManager.Instance.GetAvatars();
		for (int i = 0; i < avatars.Count; ++i) {
			BlueVaseAvatarCloud cloud = Instantiate(cloudPrefab);
			cloud.transform.SetParent(transform, false);
			// Centred on the inventory.
			cloud.transform.localPosition = new Vector3((i - (avatars.Count - 1) / 2.0f) * cloudSpacing, 0, 0);
			cloud.Generate(this, avatars[i]);
			clouds.Add(cloud);
		}
	}

	public void CleanShoppingCart() {
		shoppingCart.Clean();
	}

	public void CheckoutCart(ShoppingCart.CheckoutCallback callback) {
		shoppingCart.Checkout(callback);
	}

	public void FadeOut() {
		Color clear = new Color(1, 1, 1, 0);
		foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>()) {
			InterpolationController.CreateInterpolation<ColorInterpolation>().Init(sprite, clear, InterpolationFunctions.Linear, FADE_DURATION, 0);
		}
	}

	public void UpdateCloudsTags() {
		foreach (BlueVaseAvatarCloud cloud in clouds) {
			cloud.UpdatePrice();
		}
	}
}
