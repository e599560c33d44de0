/*
 * Puts the cross-promo view behind a singleton. Start classifies the screen shape once. Each show
 * or hide call is passed on to CrossPromoView only when its Instance() tests true, and the MRec
 * arguments are picked by that screen class.
 */
using UnityEngine;


public class CrossPromoController : Singleton<CrossPromoController>
{
	private bool isTabletDevice = false;

	void Start ()
	{
		// A height-to-width ratio at or below 1.5 counts as tablet: 2048x1536 gives 1.33 (tablet),
		// while 1920x1080 gives 1.78 (not tablet).
		if ((float)Screen.height / Screen.width <= 1.5f) {
			isTabletDevice = true;
		}
	}

	public void Init ()
	{
		CrossPromoView.Init ();
	}

	public void ShowMRec ()
	{
		if (CrossPromoView.Instance ()) {

			if (isTabletDevice) {
				// The tablet and phone calls differ only in the third and fourth arguments.
				CrossPromoView.Instance ().ShowMRec (15f, 72f, 25f, 30f, -6f);
			} else {
				CrossPromoView.Instance ().ShowMRec (15f, 72f, 30f, 36f, -6f);
			}

		}
	}

	public void HideMRec ()
	{
		if (CrossPromoView.Instance ()) {
			CrossPromoView.Instance ().HideMRec ();
		}
	}

	public void ShowInterstital ()
	{
		if (CrossPromoView.Instance ()) {
			CrossPromoView.Instance ().LoadAndShowInterstitial ();
		}
	}

	public void HideInterstital ()
	{
		if (CrossPromoView.Instance ()) {
			CrossPromoView.Instance ().CancelInterstitialShow ();
		}
	}
}
