using System;
using UnityEngine;

public class VaseTag : MonoBehaviour {
	public void SetPriceTextOnly(string text) { throw new NotImplementedException("[vases]"); }

	public void Highlight(bool on) { throw new NotImplementedException("[vases]"); }

	public void HideTimer() { throw new NotImplementedException("[vases]"); }

	public void SetTimer(string text) { throw new NotImplementedException("[vases]"); }
}
