/*
 * Stores bools in PlayerPrefs as ints, 1 for true and 0 for false; any nonzero value reads as
 * true.
 */
using UnityEngine;

namespace TaldeDex {
	public class GameSettings {
		public bool GetBool(string key, bool defaultValue) {
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
		}

		public void SetBool(string key, bool value) {
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}
	}
}
