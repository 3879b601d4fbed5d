/*
 * Component holding one GameObject reference, assignable in the inspector or by code.
 */
using UnityEngine;

public class CloudSlot : MonoBehaviour {
	public GameObject cloud;
}
