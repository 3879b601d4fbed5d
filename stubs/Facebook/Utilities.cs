// Stand-in for the Facebook SDK's Facebook.Unity.Utilities (internal there, public here).
using System.Collections.Generic;

namespace Facebook.Unity {
	public static class Utilities {
		public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value) {
			object obj;
			if (dictionary.TryGetValue(key, out obj) && obj is T) {
				value = (T)obj;
				return true;
			}
			value = default(T);
			return false;
		}
	}
}
