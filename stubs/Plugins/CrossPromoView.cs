// Stand-in for the cross-promotion ads view (ads service, not rebuilt): keeps and logs its MRec and interstitial state.
using UnityEngine;

public class CrossPromoView : MonoBehaviour
{
	static CrossPromoView instance;

	static CrossPromoView() { EngineHost.Resetting += () => instance = null; }

	public bool MRecShown { get; private set; }
	public bool InterstitialShowing { get; private set; }

	static void Log(string text) { EngineHost.Print("[ads] CrossPromo " + text); }

	// Makes the view once (it survives scene loads); later calls find it alive.
	public static void Init()
	{
		Log("Init");
		if (instance) return;
		var go = new GameObject("CrossPromoView");
		DontDestroyOnLoad(go);
		instance = go.AddComponent<CrossPromoView>();
	}

	public static CrossPromoView Instance() { return instance; }

	public void ShowMRec(float x, float y, float width, float height, float offset)
	{
		MRecShown = true;
		Log(System.FormattableString.Invariant($"ShowMRec {x} {y} {width} {height} {offset}"));
	}

	public void HideMRec() { MRecShown = false; Log("HideMRec"); }
	public void LoadAndShowInterstitial() { InterstitialShowing = true; Log("LoadAndShowInterstitial"); }
	public void CancelInterstitialShow() { InterstitialShowing = false; Log("CancelInterstitialShow"); }
}
