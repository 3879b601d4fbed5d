using System;
using UnityEngine;

public class CurrencyLabel : MonoBehaviour {
	public void SetUp(string currencyType, int quantity) { throw new NotImplementedException("[screens]"); }
}
