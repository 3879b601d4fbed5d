using System;

public class BlueVaseAvatarCloud : AvatarCloud {
	public void UpdatePrice() {
		throw new NotImplementedException("[fusion]");
	}
}
