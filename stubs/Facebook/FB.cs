// Stand-in for the Facebook SDK (social/ads service, not rebuilt): init and app events logged; Canvas payments answer cancelled.
using System;
using System.Globalization;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface IPayResult : IResult
	{
		long ErrorCode { get; }
	}

	class PayResult : IPayResult
	{
		public string Error { get { return null; } }
		public bool Cancelled { get { return true; } }
		public string RawResult { get { return "{\"cancelled\":true}"; } }
		public long ErrorCode { get { return 0; } }
	}

	public static class FB
	{
		static int generation;

		static FB() { EngineHost.Resetting += () => { IsInitialized = false; generation++; }; }

		public static bool IsInitialized { get; private set; }

		// Initialises on a later frame, then calls back.
		public static void Init(Action onInitComplete)
		{
			EngineHost.Print("[analytics] FB.Init");
			int g = generation;
			EngineHost.RunNextFrame(() =>
			{
				if (g != generation) return;
				IsInitialized = true;
				if (onInitComplete != null) onInitComplete();
			});
		}

		public static void ActivateApp() { EngineHost.Print("[analytics] FB.ActivateApp"); }

		public static void LogAppEvent(string logEvent, float? valueToSum = null)
		{
			EngineHost.Print("[analytics] FB.LogAppEvent " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : ""));
		}

		public static class Canvas
		{
			// Billing is not available here: the payment never completes and the callback gets a cancelled result on a later frame.
			public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
				int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
				FacebookDelegate<IPayResult> callback = null)
			{
				EngineHost.Print("[iap] FB.Canvas.Pay " + product + " " + action + " " + quantity + " -> cancelled");
				int g = generation;
				EngineHost.RunNextFrame(() => { if (g == generation && callback != null) callback(new PayResult()); });
			}
		}
	}
}
