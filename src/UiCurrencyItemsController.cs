/*
 * Turns a currency reward into several flying UiCurrencyItem icons and adds each icon's share to
 * the coins or gems counter as it lands. GiveCurrency picks an icon count from waves, splits the
 * amount among the icons and starts one spawn coroutine per icon with staggered delays and radii.
 * The controller returns itself to the pool after the last icon calls AnimationFinished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class UiCurrencyItemsController : MonoBehaviour
{
    [Serializable]
    public struct CurrencyWave
    {
        public int amountNeeded;
        public int itemsCount;
    }

    [SerializeField] private UiCurrencyItem uiCurrencyItemPrefab;
    [SerializeField] private CurrencyWave[] waves;
    [SerializeField] private Vector2 rndRadioIncrment = new Vector2(25f, 25f);
    [SerializeField] private Vector2 rndDelayIncrement = new Vector2(0.05f, 0.2f);

    [SerializeField] private Text currencyText;

    private Vector3 customPosition;
    private bool isCustomPosition;

    private int itemsCount;
    private int remainingAmount;

    private float zPos = -400f;

    private string numberFormat = "+{0}";

    public void SetZOffset(float offset)
    {
        zPos = offset;
    }

    public void SetCustomPosition(Vector3 custom)
    {
        customPosition = custom;
        isCustomPosition = true;
    }

    /// <summary>
    /// The icon count is the largest itemsCount among waves whose amountNeeded is at most amount.
    /// Example with waves {0,3}, {100,8}, {500,15} and amount 250: the qualifying counts are 3 and
    /// 8, so 8 icons are used. A non-positive amount, or no qualifying wave, releases the
    /// controller and returns 0.
    /// </summary>
    public float GiveCurrency(int amount, CurrencyUI.CurrencyType rewardType)
    {
        if (amount <= 0)
        {
            Pool.Destroy(gameObject);
            return 0f;
        }

        itemsCount = 0;
        for (int i = 0; i < waves.Length; i++)
        {
            if (waves[i].amountNeeded <= amount)
            {
                if (waves[i].itemsCount > itemsCount) itemsCount = waves[i].itemsCount;
            }
        }

        if (itemsCount <= 0)
        {
            Pool.Destroy(gameObject);
            return 0f;
        }

        var minRadio = 0f;
        var maxRadio = 0f;

        var minDelay = 0f;
        var maxDelay = 0f;

        currencyText.gameObject.SetActive(true);
        Tween t = currencyText.GetComponent<Tween>();
        if (t != null)
        {
            t.SetFinishActionFinish(() => { currencyText.gameObject.SetActive(false); });
        }
        currencyText.text = string.Format(numberFormat, amount.ToString());

        var itemPrefab = uiCurrencyItemPrefab;

        // Integer division, with the remainder going to the last icon so the shares add up to
        // amount: 250 over 8 gives seven icons of 31 and one of 33. With fewer units than icons,
        // e.g. 2 over 3, the first icons carry 0.
        var itemsAmount = Mathf.FloorToInt(amount / itemsCount);
        var extraDif = amount % itemsCount;

        remainingAmount = amount;

        // Each icon's delay and radius windows start where the previous one ended, so the icons
        // appear one after another and each one farther out.
        for (int i = 0; i < itemsCount; i++)
        {
            maxDelay += UnityEngine.Random.Range(rndDelayIncrement.x, rndDelayIncrement.y);
            maxRadio += UnityEngine.Random.Range(rndRadioIncrment.x, rndRadioIncrment.y);

            StartCoroutine(SpawnUiItem(minRadio, maxRadio, minDelay, maxDelay, i == itemsCount - 1 ? itemsAmount + extraDif : itemsAmount, itemPrefab, rewardType));

            minDelay = maxDelay;
            minRadio = maxRadio;
        }

        // Upper bound on the animation length: each delay increment is at most
        // rndDelayIncrement.y, so the last spawn waits at most itemsCount times that, plus one
        // flight; 8 icons with 0.2 and a flyTime of 1 give 2.6 seconds.
        return (itemsCount * rndDelayIncrement.y) + itemPrefab.flyTime;
    }

    private IEnumerator SpawnUiItem(float minRadio, float maxRadio, float minDelay, float maxDelay, int amount, UiCurrencyItem prefab, CurrencyUI.CurrencyType rewardType)
    {
        if (maxDelay > 0f) yield return new WaitForSecondsRealtime(UnityEngine.Random.Range(minDelay, maxDelay));

        var radio = UnityEngine.Random.Range(minRadio, maxRadio);
        var offset = (UnityEngine.Random.onUnitSphere * radio);

        var currencyItem = Pool.Instantiate(prefab.gameObject).GetComponent<UiCurrencyItem>();
        // The icon is inserted at the controller's own sibling index under the same parent, which
        // moves the controller one place later; its z is fixed at zPos.
        currencyItem.transform.SetParent(transform.parent, false);
        currencyItem.transform.SetSiblingIndex(transform.GetSiblingIndex());
        currencyItem.transform.localRotation = Quaternion.identity;
        currencyItem.transform.localPosition = transform.localPosition + new Vector3(offset.x, offset.y, zPos);
        currencyItem.transform.localScale = Vector3.one;

        // A custom position overrides the counter target; a type other than gems or coins gets no
        // end position here.
        if (isCustomPosition)
        {
            currencyItem.SetEndPosition(customPosition);
        }
        else if (rewardType == CurrencyUI.CurrencyType.gems)
        {
            currencyItem.SetEndPosition(GeneralUI.Instance.gemsUI.GetFinalCurrencyPos().position);
        }
        else if (rewardType == CurrencyUI.CurrencyType.coins)
        {
            currencyItem.SetEndPosition(GeneralUI.Instance.coinsUI.GetFinalCurrencyPos().position);
        }

        currencyItem.SetCurrencyAmount(amount);

        currencyItem.SetController(this);
    }

    /// <summary>
    /// Called once for each landed icon; when the in-flight count reaches zero, the controller
    /// releases itself.
    /// </summary>
    public void AnimationFinished(int amount, CurrencyUI.CurrencyType type)
    {
        itemsCount--;
        remainingAmount -= amount;

        if (type == CurrencyUI.CurrencyType.coins)
        {
            if (GeneralUI.Instance.coinsUI != null)
            {
                GeneralUI.Instance.coinsUI.UpdateCurrency(amount);
            }
        }
        else if (type == CurrencyUI.CurrencyType.gems)
        {
            if (GeneralUI.Instance.gemsUI != null)
            {
                GeneralUI.Instance.gemsUI.UpdateCurrency(amount);
            }
        }
        
        if (itemsCount <= 0)
        {
            Pool.Destroy(gameObject);
        }
    }
}
