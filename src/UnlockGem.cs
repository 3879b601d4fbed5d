/// <summary>
/// A plain holder for one Avatar.AvatarRarity value, with no logic.
/// </summary>
public class UnlockGem {
	public Avatar.AvatarRarity avatarRarity;
}
