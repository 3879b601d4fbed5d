using System;
using System.Collections.Generic;
using UnityEngine;

public class StorageVase : MonoBehaviour {
	public void Store(List<GameObject> clouds, Action onFinish) { throw new NotImplementedException("[vases]"); }
}
