// Stand-in for the MoPub ads SDK (ads service, not rebuilt): configuration types shared by the platform APIs.
using System.Collections.Generic;

public class MoPubBase
{
	public enum AdPosition { BottomCenter }

	public class SdkConfiguration
	{
		public string AdUnitId;
		public MediationSetting[] MediationSettings;
	}

	// Network-specific settings, filled like a dictionary: new MediationSetting.AdMob { { "npa", "1" } }.
	public class MediationSetting : Dictionary<string, object>
	{
		public class AdMob : MediationSetting { }
	}

	public static class Consent
	{
		public enum Status { Unknown, Denied, Consented }
	}
}
