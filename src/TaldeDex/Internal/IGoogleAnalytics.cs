/*
 * Contract for screens, exceptions, custom dimensions by index, events, purchases with a spender
 * profile, and sample rate; GoogleAnalyticsNull ignores all of it.
 */
namespace TaldeDex.Internal {
	public interface IGoogleAnalytics {
		void SendScreen(string name);
		void SendException(string description, bool isFatal);
		void SetCustomDimension(int index, string value);
		void SendEvent(string category, string action, string label, long value);
		void SendPurchase(string sku, double price, string currency, string category, string orderId, string storeName, string spenderProfile);
		void SetSampleRate(int sampleRate);
	}
}
