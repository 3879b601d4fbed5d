using System;
using System.Collections.Generic;

public class UnlockManager : Singleton<UnlockManager> {
	public bool IsAvatarUnlocked(AvatarSettings settings) {
		throw new NotImplementedException("[fusion]");
	}

	public void UnlockAvatar(Avatar avatar) {
		throw new NotImplementedException("[fusion]");
	}

	public List<Avatar> GetAvatars() {
		throw new NotImplementedException("[fusion]");
	}

	public List<Avatar> GetAvailableAvatars() {
		throw new NotImplementedException("[fusion]");
	}

	public UnlockGem GetUnlockGem() {
		throw new NotImplementedException("[fusion]");
	}

	public float NextUnlock() {
		throw new NotImplementedException("[fusion]");
	}

	public bool AreUnlocksAvailable() {
		throw new NotImplementedException("[fusion]");
	}

	public void ConsumeStackedAvatar(AvatarSettings settings) {
		throw new NotImplementedException("[fusion]");
	}

	public void PersistTemporalStock() {
		throw new NotImplementedException("[fusion]");
	}

	public void ClearTemporalStock() {
		throw new NotImplementedException("[fusion]");
	}
}
