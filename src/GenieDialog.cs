using System;
using UnityEngine;

public class GenieDialog : MonoBehaviour {
	public void ShowDialog(string text, float delay) { throw new NotImplementedException("[vases]"); }

	public void ClearDialog() { throw new NotImplementedException("[vases]"); }
}
