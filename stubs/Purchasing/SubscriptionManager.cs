// Stand-in for Unity IAP's subscription reader (billing, not rebuilt): dates and state read from a Google Play receipt.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine.Purchasing
{
	public enum Result { True, False, Unsupported }

	public class SubscriptionManager
	{
		readonly Product product;

		public SubscriptionManager(Product product, string intro_json) { this.product = product; }

		public SubscriptionInfo getSubscriptionInfo() { return new SubscriptionInfo(product.receipt); }
	}

	// Reads the Google Play receipt wrapper: Payload.json (purchaseTime, autoRenewing, developerPayload.is_free_trial,
	// optional expiryTimeMillis and userCancellationTimeMillis) and Payload.skuDetails (subscriptionPeriod,
	// freeTrialPeriod as ISO 8601 periods). Without an expiry time a renewing subscription runs to the end of the
	// current period, a cancelled one to the end of the period it was cancelled in. Other stores: Unsupported.
	public class SubscriptionInfo
	{
		readonly bool supported, autoRenewing;
		readonly DateTime purchase, expire, cancel;
		readonly TimeSpan period, trial;

		internal SubscriptionInfo(string receipt)
		{
			var wrapper = MiniJson.JsonDecode(receipt) as Dictionary<string, object>;
			var payload = Decode(wrapper, "Payload");
			var json = Decode(payload, "json");
			if (wrapper == null || json == null || Get(wrapper, "Store") as string != GooglePlay.Name) return;
			supported = true;
			var sku = Decode(payload, "skuDetails");
			var developer = Decode(json, "developerPayload");
			autoRenewing = !(Get(json, "autoRenewing") is bool b) || b;
			purchase = Date(json, "purchaseTime") ?? DateTime.Now;
			period = Period(Get(sku, "subscriptionPeriod") as string);
			trial = Get(developer, "is_free_trial") is bool t && t ? Period(Get(sku, "freeTrialPeriod") as string) : TimeSpan.Zero;
			cancel = Date(json, "userCancellationTimeMillis") ?? (autoRenewing ? DateTime.MinValue : purchase);
			expire = Date(json, "expiryTimeMillis") ?? EndOfPeriod(autoRenewing ? DateTime.Now : cancel);
		}

		static object Get(Dictionary<string, object> d, string key) { object v = null; if (d != null) d.TryGetValue(key, out v); return v; }
		static Dictionary<string, object> Decode(Dictionary<string, object> d, string key) { return MiniJson.JsonDecode(Get(d, key) as string) as Dictionary<string, object>; }

		static DateTime? Date(Dictionary<string, object> d, string key)
		{
			object v = Get(d, key);
			long ms;
			if (v is long l) ms = l;
			else if (!(v is string s && long.TryParse(s, out ms))) return null;
			return DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime;
		}

		// ISO 8601 period such as P1M or P1W3D; a month counts 30 days and a year 365.
		static TimeSpan Period(string iso)
		{
			var m = Regex.Match(iso ?? "", @"^P(?:(\d+)Y)?(?:(\d+)M)?(?:(\d+)W)?(?:(\d+)D)?$");
			if (!m.Success) return TimeSpan.Zero;
			Func<int, int> n = i => m.Groups[i].Success ? int.Parse(m.Groups[i].Value) : 0;
			return TimeSpan.FromDays(n(1) * 365 + n(2) * 30 + n(3) * 7 + n(4));
		}

		DateTime EndOfPeriod(DateTime at)
		{
			DateTime trialEnd = purchase + trial;
			if (at < trialEnd || period <= TimeSpan.Zero) return trialEnd;
			return trialEnd + TimeSpan.FromTicks(period.Ticks * ((at - trialEnd).Ticks / period.Ticks + 1));
		}

		Result Of(bool value) { return !supported ? Result.Unsupported : value ? Result.True : Result.False; }

		public Result isSubscribed() { return Of(DateTime.Now < expire); }
		public Result isExpired() { return Of(DateTime.Now >= expire); }
		public Result isCancelled() { return Of(!autoRenewing); }
		public Result isFreeTrial() { return Of(trial > TimeSpan.Zero && DateTime.Now < purchase + trial); }
		public DateTime getPurchaseDate() { return purchase; }
		public DateTime getExpireDate() { return expire; }
		public DateTime getCancelDate() { return cancel; }
		public TimeSpan getSubscriptionPeriod() { return period; }
		public TimeSpan getFreeTrialPeriod() { return trial; }
	}
}
