public class UnlockAvatarCloud : AvatarCloud {
	public bool locked;
}
