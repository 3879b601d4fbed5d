using System;
using UnityEngine;

public class AvatarCloudFactory : Singleton<AvatarCloudFactory> {
	public ShowAvCloud CreateShowAvCloud(Avatar avatarPrefab, Vector3 position, Action onFinish, bool cascade = false) {
		throw new NotImplementedException("[fusion]");
	}

	public void CreateCloudAvatarKiller(Avatar avatar) {
		throw new NotImplementedException("[fusion]");
	}
}
