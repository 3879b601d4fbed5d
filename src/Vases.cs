using System;
using System.Collections.Generic;
using UnityEngine;

public class Vases : MonoBehaviour {
	[Serializable]
	public class VaseSlot {
		public Vase vase;
	}

	public List<VaseSlot> vaseSlots = new List<VaseSlot>();

	public bool AreVasesVisible() { throw new NotImplementedException("[vases]"); }

	public void SetPricesActive(bool active) { throw new NotImplementedException("[vases]"); }

	public void BringVaseToFront(Vase vase) { throw new NotImplementedException("[vases]"); }

	public void RemoveVase(Vase vase) { throw new NotImplementedException("[vases]"); }

	public void AddGhostVase() { throw new NotImplementedException("[vases]"); }
}
