using TaldeDex;
using UnityEngine;

/// <summary>
/// A placed or floating avatar. Its settings are the catalogue entry it was made from; it runs its
/// current AvatarState every frame.
/// </summary>
public class Avatar : MonoBehaviour {
	public enum AvatarRarity { Basic, Common, Rare, Epic, Legendary }
	public enum Origin { orangeVase, blueVase }

	private const string BLUE_JAR_SKU_PATTERN = "bluejar.";
	private const string NAME_KEY_PATTERN = "avatar.";

	public bool inFusionPlatform;
	public AvatarSettings settings;
	public Animator animator;
	public Avatar avatarPrefab;
	public Origin origin;
	public GameObject art;

	private AvatarState state = new AvatarState();
	private int[] sortingOrders;

	private void Awake() {
		// A copy's reference to its prefab points at the copy itself, so the prefab comes from the
		// settings.
		avatarPrefab = settings.avatarPrefab;

		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		sortingOrders = new int[renderers.Length];
		for (int i = 0; i < renderers.Length; ++i)
			sortingOrders[i] = renderers[i].sortingOrder;

		state.Initialize(this);
		StartCoroutine(state.OnEnter());
	}

	private void Update() {
		state.Update();
	}

	public string GetBlueJarSku() {
		return BLUE_JAR_SKU_PATTERN + GetAvatarId();
	}

	public string GetAvatarName() {
		return Services.GetInstance().GetI18NSupport().LocalizeString(NAME_KEY_PATTERN + GetAvatarId());
	}

	public string GetAvatarId() {
		return settings.id;
	}

	/// <summary>
	/// Puts the renderers back in the order they had when the avatar was made, after a cloud drew it
	/// on top.
	/// </summary>
	public void RestoreSortingLayerAndOrder() {
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length && i < sortingOrders.Length; ++i)
			renderers[i].sortingOrder = sortingOrders[i];
	}
}
