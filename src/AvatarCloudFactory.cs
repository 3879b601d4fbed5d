using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Makes the clouds that show a new avatar and those that take an avatar away.
/// </summary>
public class AvatarCloudFactory : Singleton<AvatarCloudFactory> {
	[SerializeField] private ShowAvCloud showAvCloudPrefab;
	[SerializeField] private GameObject killerCloudPrefab;
	[SerializeField] private float killerDuration = 1;
	[SerializeField] private float killerRise = 10;

	public ShowAvCloud CreateShowAvCloud(Avatar avatarPrefab, Vector3 position, Action onFinish, bool cascade = false) {
		ShowAvCloud cloud = Instantiate(showAvCloudPrefab);
		cloud.transform.position = position;
		cloud.SetAvatarPrefab(avatarPrefab);
		cloud.Show(onFinish, cascade);
		return cloud;
	}

	public void CreateCloudAvatarKiller(Avatar avatar) {
		GameObject cloud = Instantiate(killerCloudPrefab);
		cloud.transform.position = avatar.transform.position;
		avatar.transform.SetParent(cloud.transform, true);
		StartCoroutine(TakeAway(cloud));
	}

	/// <summary>
	/// The cloud rises out of sight with the avatar, then both are gone.
	/// </summary>
	private IEnumerator TakeAway(GameObject cloud) {
		Vector3 from = cloud.transform.position;
		for (float timer = 0; timer < killerDuration; timer += Time.unscaledDeltaTime) {
			cloud.transform.position = from + new Vector3(0, killerRise * timer / killerDuration, 0);
			yield return null;
		}
		Destroy(cloud);
	}
}
