// Stand-in for the GameAnalytics SDK (analytics service, not rebuilt): each call is logged.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus { Start, Complete, Fail }

	public static class GameAnalytics
	{
		public static void Initialize() { EngineHost.Print("[analytics] GameAnalytics.Initialize"); }
		public static void EndSession() { EngineHost.Print("[analytics] GameAnalytics.EndSession"); }

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02)
		{
			// Printed only, never sent; status and both parts appear joined by colons.
			EngineHost.Print("[analytics] GameAnalytics.NewProgressionEvent " + status + ":" + progression01 + ":" + progression02);
		}

		public static void NewDesignEvent(string eventName) { EngineHost.Print("[analytics] GameAnalytics.NewDesignEvent " + eventName); }
	}
}
