using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which avatars the player has: those unlocked from the start, by tower height or by a reward or
/// fusion, and their stock. The state lives in the avatars' settings, which are saved.
/// </summary>
public class UnlockManager : Singleton<UnlockManager> {
	public bool IsAvatarUnlocked(AvatarSettings settings) {
		return settings.unlocked || settings.initiallyUnlocked;
	}

	public void UnlockAvatar(Avatar avatar) {
		AvatarSettings.GetSettings(avatar).unlocked = true;
	}

	public List<Avatar> GetAvatars() {
		List<Avatar> avatars = new List<Avatar>();
		foreach (AvatarSettings settings in AvatarSettings.All) {
			if (IsAvatarUnlocked(settings))
				avatars.Add(settings.avatarPrefab);
		}
		return avatars;
	}

	public List<Avatar> GetAvailableAvatars() {
		return GetAvatars().FindAll(a => a.settings.stock > 0);
	}

	/// <summary>
	/// The gem of the next avatar to unlock; the top rarity when nothing is left to unlock.
	/// </summary>
	public UnlockGem GetUnlockGem() {
		AvatarSettings next = GetNextLocked();
		return new UnlockGem { avatarRarity = next != null ? next.rarity : Avatar.AvatarRarity.Legendary };
	}

	public float NextUnlock() {
		AvatarSettings next = GetNextLocked();
		return next != null ? next.unlockHeight : Mathf.Infinity;
	}

	/// <summary>
	/// True when the tower has reached the height of a locked avatar.
	/// </summary>
	public bool AreUnlocksAvailable() {
		return NextUnlock() <= GameManager.Instance.tower.Height;
	}

	public void ConsumeStackedAvatar(AvatarSettings settings) {
		settings.stock -= 1;
	}

	/// <summary>
	/// Avatars got on credit become the player's once the cart is checked out.
	/// </summary>
	public void PersistTemporalStock() {
		foreach (AvatarSettings settings in AvatarSettings.All) {
			settings.stock += settings.temporalStock;
			settings.temporalStock = 0;
		}
	}

	public void ClearTemporalStock() {
		foreach (AvatarSettings settings in AvatarSettings.All) {
			settings.temporalStock = 0;
		}
	}

	private AvatarSettings GetNextLocked() {
		AvatarSettings next = null;
		foreach (AvatarSettings settings in AvatarSettings.All) {
			if (!IsAvatarUnlocked(settings) && (next == null || settings.unlockHeight < next.unlockHeight))
				next = settings;
		}
		return next;
	}
}
