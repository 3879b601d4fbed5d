using System;
using UnityEngine;

public class GenieUIPanel : MonoBehaviour {
	public static GenieUIPanel CurrentPanel { get; private set; }

	public void ShowWelcomeTip() { throw new NotImplementedException("[screens]"); }
}
