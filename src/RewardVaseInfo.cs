using System;
using UnityEngine;

public class RewardVaseInfo : MonoBehaviour {
	public void Setup(int jarLevel, int coins, int gems, int avatars) { throw new NotImplementedException("[vases]"); }

	public void TurnOff() { throw new NotImplementedException("[vases]"); }
}
