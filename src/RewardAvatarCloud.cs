using UnityEngine;

/// <summary>
/// Displays a reward avatar on a cloud that follows a slot, with sparks tinted by rarity and a name
/// label above the avatar. It cannot be dragged into a slot, and it destroys its avatar with
/// itself.
/// </summary>
public class RewardAvatarCloud : AvatarCloud {
	public Transform nameLabelPivot;
	public Transform rarityLabelPivot;
	public ParticleSystem sparks;

	protected override void Start() {
		//Override base.Start() - avoid registering to events this shouldn't respond to
		levitation = GetComponentInChildren<Levitation>();	
	}

	public void Generate(Transform cloudSlot, Color rarityColor, Transform parent) {
		smoothFollow = GetComponent<SmoothFollow>();
		smoothFollow.enabled = false;
		smoothFollow.SetTarget(cloudSlot);
		smoothFollow.enabled = true;
		SpawnAvatar();

		sparks.startColor = rarityColor;
	}

	protected override void SpawnAvatar() {
		base.SpawnAvatar();
		// Example: an avatar height of 2 puts the name label 2 units above the rarity label.
		nameLabelPivot.position = rarityLabelPivot.position + 
			new Vector3(0f, AvatarSettings.GetSettings(avatarPrefab).height, 0f);
	}
	
	/// <summary>
	/// Empty, so dropping this avatar on a slot changes nothing.
	/// </summary>
	protected override void SwapAvatar(AvatarSlot slot) {
	}

	protected override void OnDestroy() {
		base.OnDestroy ();
		if(currentAvatar != null)
			Destroy(currentAvatar);
		currentAvatar = null;
	}
}
