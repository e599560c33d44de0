// Stand-in for the iOS haptic feedback plugin (device, not here): each trigger is logged.
using UnityEngine;

public class iOSHapticFeedback
{
	public enum iOSFeedbackType { ImpactLight, ImpactMedium, ImpactHeavy }

	public static iOSHapticFeedback Instance { get; } = new iOSHapticFeedback();

	public void Trigger(iOSFeedbackType type) { EngineHost.Print("[haptic] " + type); }
}
