/*
 * Pooled currency icon that flies from where it spawned to a target set by its controller, then
 * reports its amount and returns to the pool. PoolStart starts the tween and registers Finish as
 * its end action. Finish tells the controller, plays onDestroySfxEvent if one is set, and releases
 * the object.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

public class UiCurrencyItem : MonoBehaviour, IPoolable
{
    private const string UI_COIN_SPAWN = "ui_coin_spawn";
    private const string UI_COIN_SUM = "ui_coin_sum";
    private const string UI_PLUTONIUM_SPAWN = "ui_plutonium_spawn";
    private const string UI_PLUTONIUM_SUM = "ui_plutonium_sum";

    [SerializeField] private TweenWorldPosition mainTweenWorld;
    [SerializeField] private TweenWorldPosition secondaryTweenWorld;

    /// <summary>
    /// The controller reads flyTime to estimate the total animation length.
    /// </summary>
    public float flyTime = 1f;

    [SerializeField] private Vector3 secondaryDisplacement = Vector3.zero;

    private Vector3 iniPos = Vector3.zero;
    private Vector3 endPos = Vector3.zero;

    private int amount;
    private Vector3 originalScale;

    [SerializeField] private CurrencyUI.CurrencyType type = CurrencyUI.CurrencyType.coins;

    private UiCurrencyItemsController controller;

    [SerializeField] private string onDestroySfxEvent = string.Empty;

    private void Awake()
    {
        if (mainTweenWorld == null)
        {
            mainTweenWorld = GetComponent<TweenWorldPosition>();
        }
        
        originalScale = transform.localScale;
    }

    /// <summary>
    /// Clearing amount on each reuse means an item that never receives SetCurrencyAmount reports 0.
    /// </summary>
    void IPoolable.PoolAwake(bool firstTime)
    {
        amount = 0;
    }

    void IPoolable.PoolStart(bool firstTime)
    {
        iniPos = transform.position;

        mainTweenWorld.from = iniPos;
        mainTweenWorld.to = endPos;
        mainTweenWorld.Play();

        mainTweenWorld.SetFinishActionFinish(Finish);

        // With a secondary tween, the item also moves from its spawn point by
        // secondaryDisplacement, and the main tween's start is moved to that displaced point.
        if (secondaryTweenWorld != null)
        {
            secondaryTweenWorld.from = iniPos;
            secondaryTweenWorld.to = iniPos + secondaryDisplacement;
            secondaryTweenWorld.Play();

            mainTweenWorld.from = secondaryTweenWorld.to;
        }
    }

    void IPoolable.PoolOnDestroy()
    {
    }

    public void SetCurrencyAmount(int amount)
    {
        this.amount = amount;
    }

    public void SetController(UiCurrencyItemsController controller)
    {
        this.controller = controller;
    }

    /// <summary>
    /// The controller must already have been set by SetController; it is told before the object
    /// goes back to the pool.
    /// </summary>
    private void Finish()
    {
        controller.AnimationFinished(amount, type);

        if (!string.IsNullOrEmpty(onDestroySfxEvent))
        {
            AkSoundEngine.PostEvent(onDestroySfxEvent, gameObject);
        }
        Pool.Destroy(gameObject);
    }

    public void SetEndPosition(Vector3 endPos)
    {
        this.endPos = endPos;
    }
}
