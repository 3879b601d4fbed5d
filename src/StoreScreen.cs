/*
 * Checks whether the player can already afford a coin and gem cost and, if not, opens the gem
 * store or the coins store, reporting the outcome through a Callback. The static GoToStoreScreen
 * overloads read balances from the store service and call the callback with true at once when both
 * suffice. Otherwise they ask UIWidgetMaker to build a screen. The screen instance keeps the
 * callback and targets given to Setup and checks them again when it exits. StoreParams holds
 * product identifiers that are passed to RemoteGameDesign and looks them up by field name.
 */
using System;
using UnityEngine;
using TaldeDex;

public class StoreParams
{
    [GameDesignParam ("STORE", "")]
    static string gemsPack1 = "towerpower.inapp.gems1";
    [GameDesignParam ("STORE", "")]
    static string gemsPack2 = "towerpower.inapp.gems2";
    [GameDesignParam ("STORE", "")]
    static string gemsPack3 = "towerpower.inapp.gems3";
    [GameDesignParam ("STORE", "")]
    static string gemsPack4 = "towerpower.inapp.gems4";
    [GameDesignParam ("STORE", "")]
    static string gemsPack5 = "towerpower.inapp.gems5";
    [GameDesignParam ("STORE", "")]
    static string coinsPack1 = "ingame.coins1";

    /// <summary>
    /// A static constructor runs before the first static member access, so any GetSKU call sees the
    /// fields only after RemoteGameDesign has processed this type.
    /// </summary>
    static StoreParams ()
    {
        RemoteGameDesign.ProcessStaticParams (typeof (StoreParams));
    }

    /// <summary>
    /// Looks up a private static field whose name equals id, e.g. "gemsPack2", and returns its
    /// current value; an unknown name or a non-string field throws rather than returning null.
    /// </summary>
    public static string GetSKU (string id)
    {
        var field = typeof (StoreParams).GetField (id, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        if (field == null)
        {
            throw new Exception (string.Format ("Field {0} doesn't exist", id));
        }
        if (field.FieldType != typeof (string))
        {
            throw new Exception (string.Format ("Field {0} isn't a string", id));
        }
        return field.GetValue (null) as string;
    }
}

public class StoreScreen : SimpleScreenCanvas
{
    const string COINS = "coins";
    const string GEMS = "gems";

    #region Public Methods for Opening the Screen

    /// <summary>
    /// Negative requirements are clamped to zero. A gem shortfall opens the gem store at once. A
    /// coin shortfall is turned into extra gems: if gems then fall short, the gem store opens with
    /// the raised gem target, otherwise the coins store opens. Example: with 500 coins needed, 200
    /// on hand, 30 gems and 0 gems required, a conversion of 50 gems raises the target to 50, so
    /// the gem store opens.
    /// </summary>
    public static void GoToStoreScreen (double requiredCoins, double requiredGems, Callback onStoreRdy = null)
    {
        if (requiredCoins < 0)
        {
            requiredCoins = 0;
        }
        if (requiredGems < 0)
        {
            requiredGems = 0;
        }
        var store = Services.GetInstance ().GetStore ();
        var currentCoins = store.GetVCCount (COINS);
        var currentGems = store.GetVCCount (GEMS);
        if (currentCoins >= requiredCoins && currentGems >= requiredGems)
        {
            if (onStoreRdy != null)
            {
                onStoreRdy (true);
            }
            onStoreRdy = null;
            return;
        }
        if (requiredGems > currentGems)// No hay suficientes gemas
        {
            GameEventDispatcher.NotEnoughGems ();

            UIWidgetMaker.Instance.MakeStoreScreen (requiredCoins, requiredGems, onStoreRdy);
            GameEventDispatcher.OpenStoreScreen (false);
        }
        else
        {
            var gemsRequired = 0;
            var numProducts = 0;
            // The coin requirement is truncated to int here, so any fractional part is dropped for
            // the conversion.
            CoinsStoreScreen.CalculateRequiredGemsAndProductCount ((int)requiredCoins, out gemsRequired, out numProducts);
            requiredGems += gemsRequired;
            if (currentGems < requiredGems)// No hay suficientes gemas
            {
                GameEventDispatcher.NotEnoughGems ();

                UIWidgetMaker.Instance.MakeStoreScreen (requiredCoins, requiredGems, onStoreRdy);
                GameEventDispatcher.OpenStoreScreen (false);
            }
            else
            {
                GameEventDispatcher.NotEnoughCoins ();
                UIWidgetMaker.Instance.MakeCoinsStoreScreen ((int)requiredCoins, onStoreRdy);
            }
        }
    }

    /// <summary>
    /// Compares the balance in the product's currency with its price truncated to int, then
    /// forwards the price as a coin or gem requirement to the other overload, which checks both
    /// balances again.
    /// </summary>
    public static void GoToStoreScreen (ProductListing requiredProduct, Callback onStoreRdy = null)
    {
        var store = Services.GetInstance ().GetStore ();
        var currency = requiredProduct.currency;
        var currentAmount = store.GetVCCount (currency);
        if (currentAmount >= (int)requiredProduct.price)
        {
            //everything is fine
            if (onStoreRdy != null)
            {
                onStoreRdy (true);
            }
            onStoreRdy = null;
            return;
        }

        // A currency other than the two constants yields zero for both requirements.
        var requiredCoins = currency == COINS ? (int)requiredProduct.price : 0;
        var requiredGems = currency == GEMS ? (int)requiredProduct.price : 0;
        GoToStoreScreen (requiredCoins, requiredGems, onStoreRdy);
    }

    #endregion

    public delegate void Callback (bool success);

    Callback closeCallback;

    double requiredCoins = -1;
    double requiredGems = -1;

    /// <summary>
    /// Stores the callback and the targets that OnExit uses; before this call both targets are -1.
    /// </summary>
    public void Setup (double requiredCoins, double requiredGems, Callback closeCallback)
    {
        this.closeCallback = closeCallback;
        this.requiredCoins = requiredCoins;
        this.requiredGems = requiredGems;
    }

    void Start ()
    {
        var buyCurrencyCtrl = GetComponentsInChildren<BuyCurrencyButton> ();
        for (int i = 0; i < buyCurrencyCtrl.Length; i++)
        {
            buyCurrencyCtrl[i].Initialize ();
        }
    }

    protected override void OnExit (Vector2 transitionDir)
    {
        base.OnExit (transitionDir);

        if (closeCallback != null)
        {
            var store = Services.GetInstance ().GetStore ();
            // Reports success only if both balances meet the stored targets; the callback is then
            // cleared, so it fires at most once per Setup.
            closeCallback (store.GetVCCount (COINS) >= requiredCoins && store.GetVCCount (GEMS) >= requiredGems);
            closeCallback = null;
        }
        GameEventDispatcher.CloseStoreScreen ();
    }
}
