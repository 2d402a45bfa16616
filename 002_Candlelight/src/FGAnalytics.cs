// Analytics is an outside service: each call is only logged.
using UnityEngine;

public static class FGAnalytics {

	/// <summary>
	/// The four parts are joined with " / " into one log line, and value is 0 when omitted:
	/// LogEvent("shop", "open", "bank") logs "[FGAnalytics] Event shop / open / bank / 0".
	/// </summary>
	public static void LogEvent(string category, string action, string label, int value = 0) {
		Debug.Log("[FGAnalytics] Event " + category + " / " + action + " / " + label + " / " + value);
	}

	public static void LogActivity(string activity) {
		Debug.Log("[FGAnalytics] Activity " + activity);
	}

	/// <summary>
	/// The receipt text itself is not logged; only whether one came: null or empty gives " (no
	/// receipt)".
	/// </summary>
	public static void LogTransaction(string transactionID, string productID, float price, float tax, float shipping, string currency, string receipt, string signature) {
		Debug.Log("[FGAnalytics] Transaction " + transactionID + " " + productID + " " + price + " " + currency + " tax " + tax + " shipping " + shipping + (string.IsNullOrEmpty(receipt) ? " (no receipt)" : " (receipt)"));
	}
}
