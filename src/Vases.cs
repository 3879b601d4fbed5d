using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The genie's vase slots. The genie's stages show the vases; an emptied slot can take a ghost vase.
/// </summary>
public class Vases : MonoBehaviour {
	[Serializable]
	public class VaseSlot {
		public Vase vase;
		public Transform position;
	}

	// A removed vase stays a moment: it puffs away and its own coroutines finish meanwhile.
	private const float removeDelay = 0.5f;

	public List<VaseSlot> vaseSlots = new List<VaseSlot>();
	[SerializeField]
	private GhostVase ghostVasePrefab;

	/// <summary>
	/// Shows the vases that match; the others keep their state.
	/// </summary>
	public void ShowVases(Predicate<Vase> which) {
		foreach (VaseSlot slot in vaseSlots) {
			if (slot.vase != null && which(slot.vase)) {
				slot.vase.gameObject.SetActive(true);
			}
		}
	}

	public bool AreVasesVisible() {
		foreach (VaseSlot slot in vaseSlots) {
			if (slot.vase != null && slot.vase.gameObject.activeInHierarchy && Utils.IsVisible(Camera.main, slot.vase.gameObject)) {
				return true;
			}
		}
		return false;
	}

	public void SetPricesActive(bool active) {
		foreach (VaseSlot slot in vaseSlots) {
			if (slot.vase != null) {
				slot.vase.SetPriceActive(active);
			}
		}
	}

	/// <summary>
	/// Draws the vase over the others: last among its siblings.
	/// </summary>
	public void BringVaseToFront(Vase vase) {
		Transform t = vase.transform;
		if (t.parent != null) {
			t.SetSiblingIndex(t.parent.childCount - 1);
		}
	}

	public void RemoveVase(Vase vase) {
		foreach (VaseSlot slot in vaseSlots) {
			if (slot.vase == vase) {
				slot.vase = null;
				StartCoroutine(DestroyLater(vase.gameObject));
			}
		}
	}

	private IEnumerator DestroyLater(GameObject vase) {
		yield return new WaitForSeconds(removeDelay);
		Destroy(vase);
	}

	/// <summary>
	/// Fills the first empty slot with a ghost vase.
	/// </summary>
	public void AddGhostVase() {
		foreach (VaseSlot slot in vaseSlots) {
			if (slot.vase == null) {
				slot.vase = Instantiate(ghostVasePrefab);
				slot.vase.transform.SetParent(slot.position, false);
				return;
			}
		}
	}
}
