using System;
using UnityEngine;

/// <summary>
/// Unlocks the avatar whose height the tower has reached and shows it on a cloud, ready to be placed.
/// </summary>
public class GenieUnlockStage : GenieStage {
	readonly RegularGenie genie;

	public GenieUnlockStage(RegularGenie genie) { this.genie = genie; }

	public override void Begin(Genie genie, Action done) {
		UnlockManager unlockManager = Singleton<UnlockManager>.Instance;
		float height = Singleton<GameManager>.Instance.tower.Height;
		AvatarSettings unlocked = null;
		foreach (AvatarSettings settings in AvatarSettings.All) {
			if (!unlockManager.IsAvatarUnlocked(settings) && settings.unlockHeight <= height &&
				(unlocked == null || settings.unlockHeight < unlocked.unlockHeight)) {
				unlocked = settings;
			}
		}
		// Read as new before it is unlocked; the one in stock is the one to place.
		this.genie.SetUnlockedAvatar(unlocked.avatarPrefab);
		unlockManager.UnlockAvatar(unlocked.avatarPrefab);
		unlocked.stock++;

		UnlockAvatarCloud cloud = UnityEngine.Object.Instantiate(this.genie.unlockCloudPrefab);
		cloud.SetAvatarPrefab(unlocked.avatarPrefab);
		cloud.Generate(this.genie.unlockCloudSlot);
		this.genie.unlockCloud = cloud;
		done();
	}
}
