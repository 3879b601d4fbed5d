/*
 * IGoogleAnalytics whose screens, exceptions, events, purchases, custom dimensions and sample rate
 * are all accepted and ignored, with nothing buffered for later.
 */
namespace TaldeDex.Internal {
	internal class GoogleAnalyticsNull : IGoogleAnalytics {
		public void SendScreen(string name) { }
		public void SendException(string description, bool isFatal) { }
		public void SetCustomDimension(int index, string value) { }
		public void SendEvent(string category, string action, string label, long value) { }
		public void SendPurchase(string sku, double price, string currency, string category, string orderId, string storeName, string spenderProfile) { }
		public void SetSampleRate(int sampleRate) { }
	}
}
