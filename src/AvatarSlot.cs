using UnityEngine;

public class AvatarSlot : MonoBehaviour {
	public Avatar Avatar { get; set; }

	public bool IsFree() {
		return Avatar == null;
	}
}
