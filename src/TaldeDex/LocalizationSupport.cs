using System;
using UnityEngine;

namespace TaldeDex {
	public class LocalizationSupport {
		public void LocalizeGameObject(GameObject go) { throw new NotImplementedException("[services]"); }

		public string LocalizeString(string key) { throw new NotImplementedException("[services]"); }
	}
}
