using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows an avatar for a while, then calls back; in a cascade it then goes away with the avatar.
/// </summary>
public class ShowAvCloud : AvatarCloud {
	[SerializeField] private float showDuration = 2;

	public void Show(Action onFinish, bool cascade) {
		SpawnAvatar();
		StartCoroutine(ShowAvatar(onFinish, cascade));
	}

	private IEnumerator ShowAvatar(Action onFinish, bool cascade) {
		yield return new WaitForUnscaledSeconds(showDuration);
		if (onFinish != null)
			onFinish();
		if (cascade)
			Destroy(gameObject);
	}
}
