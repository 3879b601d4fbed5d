using System;
using System.Collections.Generic;

public class AvatarSettings {
	public bool used;
	public int stock;
	public int temporalStock;
	public Avatar.AvatarRarity rarity;
	public Avatar avatarPrefab;
	public float height;
	public bool unlocked;
	public bool initiallyUnlocked;

	public static AvatarSettings GetSettings(Avatar avatar) {
		throw new NotImplementedException("[fusion]");
	}

	public static AvatarSettings GetSettings(string avatarId) {
		throw new NotImplementedException("[fusion]");
	}

	public static List<AvatarSettings> GetSettings(Avatar.AvatarRarity rarity) {
		throw new NotImplementedException("[fusion]");
	}
}
