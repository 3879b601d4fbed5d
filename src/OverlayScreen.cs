using System;
using UnityEngine;

public class OverlayScreen : Singleton<OverlayScreen> {
	public Action OnClick;

	public void Add(GameObject go) { throw new NotImplementedException("[screens]"); }

	public void PrematureRemove(GameObject go) { throw new NotImplementedException("[screens]"); }
}
