// Stand-in for Fabric's Fabric.Answers.Answers: does nothing.
using System.Collections.Generic;

namespace Fabric.Answers {
	public class Answers {
		public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null, string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null) {
		}

		public static void LogLevelStart(string level = null, Dictionary<string, object> customAttributes = null) {
		}

		public static void LogLevelEnd(string level = null, double? score = null, bool? success = null, Dictionary<string, object> customAttributes = null) {
		}
	}
}
