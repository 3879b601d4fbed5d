/*
 * Shows a gem or coin balance in a Text, choosing by currencyType which dispatcher change event to
 * follow, plus purchase events, all hooked in Awake and removed in OnDestroy. The real value is
 * the store balance minus the current cart price. With real-time updates off, the shown number is
 * left behind and callers advance it with UpdateCurrency, which never passes the real value.
 */
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class CurrencyUI : MonoBehaviour {
    /// <summary>
    /// Hashed once for the class so triggers avoid string lookups.
    /// </summary>
    private static int flashHash = Animator.StringToHash("Flash");

    public enum CurrencyType {
        gems,
        coins,
    }

    [SerializeField]
    Text coinsText;

    [SerializeField]
    Transform finalCoinsPos;

    public CurrencyUI.CurrencyType currencyType;

    Animator animator;

    int currentCurrency;
    int realCurrency;
    int shoppingPrice;

    bool _updateCoinsInRealTime = true;

    public bool updateInRealTime {
        get{ return _updateCoinsInRealTime; }

        // Turning real-time on snaps the display to the real value first.
        set {
            if (value) {
                UpdateToRealCurrency();
            }
            _updateCoinsInRealTime = value;
        }
    }

    public int cartValue {
        get{ return shoppingPrice; }

        // Changing the cart re-reads the store so the shown balance drops by the new price at
        // once.
        set {
            shoppingPrice = value;
            OnCurrencyBought();
        }
    }

    protected virtual void Awake() {
        animator = GetComponent<Animator>();
        shoppingPrice = 0;

        GameEventDispatcher.OnCurrencyBought += OnCurrencyBought;
        if (currencyType == CurrencyType.coins) {
            GameEventDispatcher.OnCoinsChanged += OnChanged;
        }
        if (currencyType == CurrencyType.gems) {
            GameEventDispatcher.OnGemsChanged += OnChanged;
        }
    }

    protected virtual void OnDestroy() {
        GameEventDispatcher.OnCurrencyBought -= OnCurrencyBought;
        if (currencyType == CurrencyType.coins) {
            GameEventDispatcher.OnCoinsChanged -= OnChanged;
        }
        if (currencyType == CurrencyType.gems) {
            GameEventDispatcher.OnGemsChanged -= OnChanged;
        }
    }

    private void OnCurrencyBought() {
        IStore store = Services.GetInstance().GetStore();
        // The enum name, "gems" or "coins", is the store's virtual currency key.
        int currencyAmount = store.GetVCCount(currencyType.ToString());
        OnChanged(currencyAmount);
    }

    void OnChanged(int amount) {
        // Example: store holds 500 and the cart costs 120, so realCurrency is 380.
        realCurrency = amount - shoppingPrice;
        if (updateInRealTime) {
            currentCurrency = realCurrency;
        }
        UpdateText();
    }

    public void UpdateCurrency(int amount) {
        currentCurrency += amount;

        // Caps the animated count at the real value, e.g. 350 plus 50 stops at 380; negative
        // amounts are not bounded below.
        if (currentCurrency > realCurrency) {
            currentCurrency = realCurrency;
        }
        UpdateText();
    }

    public void UpdateToRealCurrency() {
        currentCurrency = realCurrency;
        UpdateText();
    }

    public Transform GetFinalCurrencyPos() {
        return finalCoinsPos;
    }

    void OnNotEnoughCurrency() {
        animator.SetTrigger(flashHash);
    }

    private void UpdateText() {
        // Example: 12345 shows as "12.3k", while 9999 shows in full.
        if (currentCurrency >= 10000) {
            float displayCurr = currentCurrency / 1000.0f;
            coinsText.text = displayCurr.ToString("0.0") + "k";
        } else {
            coinsText.text = currentCurrency.ToString();
        }
    }
}
