using System;
using UnityEngine;

public class Avatar : MonoBehaviour {
	public enum AvatarRarity { Basic, Common, Rare, Epic, Legendary }
	public enum Origin { orangeVase }

	public bool inFusionPlatform;
	public AvatarSettings settings;
	public Animator animator;
	public Avatar avatarPrefab;
	public Origin origin;
	public GameObject art;

	public string GetBlueJarSku() {
		throw new NotImplementedException("[fusion]");
	}

	public string GetAvatarName() {
		throw new NotImplementedException("[fusion]");
	}

	public string GetAvatarId() {
		throw new NotImplementedException("[fusion]");
	}

	public void RestoreSortingLayerAndOrder() {
		throw new NotImplementedException("[fusion]");
	}
}
