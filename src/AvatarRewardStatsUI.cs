using System;
using UnityEngine;

public class AvatarRewardStatsUI : MonoBehaviour {
	public void Exit() { throw new NotImplementedException("[vases]"); }
}
