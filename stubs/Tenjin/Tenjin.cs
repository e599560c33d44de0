// Stand-in for the Tenjin attribution SDK (analytics service, not rebuilt): one instance per API key, each call logged.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Tenjin
{
	static readonly Dictionary<string, BaseTenjin> instances = new Dictionary<string, BaseTenjin>();

	static Tenjin() { EngineHost.Resetting += instances.Clear; }

	public static BaseTenjin getInstance(string apiKey)
	{
		apiKey = apiKey ?? "";
		BaseTenjin instance;
		if (!instances.TryGetValue(apiKey, out instance)) instances[apiKey] = instance = new BaseTenjin(apiKey);
		return instance;
	}
}

public class BaseTenjin
{
	readonly string apiKey;

	internal BaseTenjin(string apiKey) { this.apiKey = apiKey; }

	void Log(string text) { EngineHost.Print("[analytics] Tenjin(" + apiKey + ") " + text); }

	public void OptIn() { Log("OptIn"); }
	public void OptOut() { Log("OptOut"); }
	public void Connect() { Log("Connect"); }

	/// <summary>
	/// Only logs here, and the transaction id, receipt and signature are ignored; the Tenjin SDK
	/// sends the purchase with them.
	/// </summary>
	public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
	{
		Log("Transaction " + productId + " " + currencyCode + " " + quantity + " " + unitPrice.ToString(CultureInfo.InvariantCulture));
	}
}
