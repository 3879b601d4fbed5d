/*
 * Coin counter with no behaviour beyond its CurrencyUI base.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsUI : CurrencyUI {
        
}
