using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An inventory cloud that always carries one avatar of its kind: an owned one is taken from the
/// stock, any other is bought with its blue-jar product, which goes into the inventory's cart.
/// </summary>
public class BlueVaseAvatarCloud : AvatarCloud {
	[SerializeField] private Text priceLabel;

	private AvatarInventory inventory;

	public void Generate(AvatarInventory inventory, Avatar avatar) {
		this.inventory = inventory;
		SetAvatarPrefab(avatar);
		SpawnAvatar();
		UpdatePrice();
	}

	protected override void SpawnAvatar() {
		base.SpawnAvatar();
		currentAvatar.origin = Avatar.Origin.blueVase;
	}

	/// <summary>
	/// The tag shows how many are owned, or the price when none is.
	/// </summary>
	public void UpdatePrice() {
		AvatarSettings settings = AvatarSettings.GetSettings(avatarPrefab);
		if (settings.stock > 0) {
			priceLabel.text = "x" + settings.stock;
		} else {
			ProductListing pl = Services.GetInstance().GetStore().GetProductListing(avatarPrefab.GetBlueJarSku());
			priceLabel.text = Mathf.RoundToInt((float)pl.price).ToString();
		}
	}

	protected override void SwapAvatar(AvatarSlot slot) {
		Avatar prevAvatar = slot.Avatar;
		Avatar avatar = currentAvatar;
		currentAvatar = null;
		dragging = false;

		AvatarSettings settings = AvatarSettings.GetSettings(avatar);
		if (settings.stock > 0) {
			UnlockManager.Instance.ConsumeStackedAvatar(settings);
		} else {
			inventory.shoppingCart.AddProduct(avatar.GetBlueJarSku());
		}

		slot.Avatar = avatar;
		PlaceAvatar(avatar);

		if (prevAvatar != null)
			HandleSwap(prevAvatar, true);

		GameEventDispatcher.AvatarSwapped(avatar, prevAvatar);
		SwapSound();
		inventory.UpdateCloudsTags();
		SpawnAvatar();
	}

	/// <summary>
	/// An unpaid avatar only leaves the cart; an owned one goes back to the stock.
	/// </summary>
	protected override void ReturnAvatar(Avatar avatar) {
		string sku = avatar.GetBlueJarSku();
		if (inventory.shoppingCart.HasProduct(sku)) {
			inventory.shoppingCart.RemoveProduct(sku);
		} else {
			avatar.settings.stock += 1;
		}
	}
}
