/*
 * Shows the fuse button only while FusionPlatform holds avatars and lets it take input only while
 * fusion is available, both polled every frame. Each avatar swap rebuilds the gem and coin price
 * tags from pooled widgets placed under their roots. Tags still held are returned to the pool when
 * the button is destroyed.
 */
using UnityEngine;

public class FusionButton : MonoBehaviour {
    
    [SerializeField]
    Transform gemsRoot;

    [SerializeField]
    Transform coinsRoot;

    /// <summary>
    /// Passed to CalculateCost to decide whether the cart price is included.
    /// </summary>
    [SerializeField]
    bool addingShoppingCartPrice = false;

    string currSKU = string.Empty;
    CanvasGroup cg;

    GameObject gemsPriceTag;
    GameObject coinsPriceTag;

    void Start() {
        cg = GetComponent<CanvasGroup>();
        GameEventDispatcher.OnAvatarSwapped += OnAvatarSwapped;
        // Hidden and inert until the first Update sets the real state.
        cg.alpha = 0.0f;
        cg.blocksRaycasts = cg.interactable = false;
    }

    void OnDestroy() {
        GameEventDispatcher.OnAvatarSwapped -= OnAvatarSwapped;

        if (gemsPriceTag != null) {
            Pool.Destroy(gemsPriceTag);
        }

        if (coinsPriceTag != null) {
            Pool.Destroy(coinsPriceTag);
        }
    }

    void Update() {
        bool thereAreAvatars = Singleton<FusionPlatform>.Instance.getAvatarCount() > 0;
        cg.alpha = thereAreAvatars ? 1.0f : 0.0f;
        // Visibility and interaction are set separately, so the button can show yet ignore input.
        cg.interactable = cg.blocksRaycasts = Singleton<FusionPlatform>.Instance.FusionAvailable();
    }

    string GetCurrency() {
        if (string.IsNullOrEmpty(currSKU)) {
            return string.Empty;
        }

        return TaldeDex.Services.GetInstance().GetStore().GetProductListing(currSKU).currency;
    }

    public void Fuse() {
        Singleton<FusionPlatform>.Instance.Fuse();
    }

    void UpdatePriceTag() {
        int gemsCost = Singleton<FusionPlatform>.Instance.CalculateCost("gems", addingShoppingCartPrice);
        int coinsCost = Singleton<FusionPlatform>.Instance.CalculateCost("coins", addingShoppingCartPrice);

        GeneratePrice("gems", gemsCost);
        GeneratePrice("coins", coinsCost);
    }

    void GeneratePrice(string currency, int count) {
        GameObject priceTag = null;
        Transform root = null;

        if (currency == "coins") {
            // The old tag is released before the count check, so a zero or negative cost leaves no
            // tag at all.
            if (coinsPriceTag != null) { Pool.Destroy(coinsPriceTag); coinsPriceTag = null; }
            if (count <= 0) { return; }

            priceTag = coinsPriceTag = Singleton<UIWidgetMaker>.Instance.MakeFloatingPriceTagBlackCoins(null);
            root = coinsRoot;
        } else {
            if (gemsPriceTag != null) { Pool.Destroy(gemsPriceTag); gemsPriceTag = null; }
            if (count <= 0) { return; }

            priceTag = gemsPriceTag = Singleton<UIWidgetMaker>.Instance.MakeFloatingPriceTagGems(null);
            root = gemsRoot;
        }

        priceTag.GetComponentInChildren<UnityEngine.UI.Text>().text = count.ToString();
        // After reparenting, the local position and rotation are reset so the tag sits exactly on
        // the root.
        priceTag.transform.SetParent(root, true);
        priceTag.transform.localPosition = Vector3.zero;
        priceTag.transform.localRotation = Quaternion.identity;
    }

    void OnAvatarSwapped(Avatar avatarIn, Avatar avatarOut) {
        UpdatePriceTag();
    }
}
