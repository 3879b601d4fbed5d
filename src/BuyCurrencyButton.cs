using System;
using UnityEngine;

public class BuyCurrencyButton : MonoBehaviour {
	public void Initialize() { throw new NotImplementedException("[screens]"); }
}
