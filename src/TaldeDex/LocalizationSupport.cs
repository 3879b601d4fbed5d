using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TaldeDex {
	/// <summary>
	/// The English string table that ships with the game (Resources/strings_en); a key the table
	/// lacks stands for itself.
	/// </summary>
	public class LocalizationSupport {
		Dictionary<string, object> table;

		public LocalizationSupport() {
			table = MiniJSON.Json.Deserialize(Resources.Load<TextAsset>("strings_en").text) as Dictionary<string, object>;
		}

		public void LocalizeGameObject(GameObject go) {
			foreach (var text in go.GetComponentsInChildren<Text>(true)) {
				if (table.ContainsKey(text.text)) text.text = LocalizeString(text.text);
			}
		}

		public string LocalizeString(string key) {
			object text;
			return table.TryGetValue(key, out text) ? (string)text : key;
		}
	}
}
