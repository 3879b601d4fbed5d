using System;
using UnityEngine;

public class Flippable : MonoBehaviour {
	public enum FlipDirection { Right }

	public void SetDirection(FlipDirection direction) {
		throw new NotImplementedException("[fusion]");
	}
}
