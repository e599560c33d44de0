/*
 * Runs a demo screen. The GDPR consent-settings button is shown only while the saved preference
 * marks GDPR as applicable, and this is checked again whenever consent is verified. The screen
 * also passes show and hide calls to the cross-promo MRec and shows toast messages that clear
 * after one second.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoScene : MonoBehaviour
{
	[SerializeField] private Button btnManageGDPRConsent;
	[SerializeField] private Text txtToast;

	/// <summary>
	/// Wires up the button and the GDPR event each time the object is enabled. OnDisable undoes
	/// both, so enabling it again does not stack duplicate listeners.
	/// </summary>
	private void OnEnable ()
	{
		btnManageGDPRConsent.onClick.AddListener (delegate {
			GDPRConsentManager.Instance.OpenConsentSettingsButtonPressed (true);
		});


		if (PlayerPrefs.GetInt ("isGDPRApplicable", 0) == 1) {
			btnManageGDPRConsent.gameObject.SetActive (true);
		} else {
			btnManageGDPRConsent.gameObject.SetActive (false);
		}

		GDPRConsentManager.OnGDPRVerified += OnGDPRVerifiedEvent;
	}

	private void OnDisable ()
	{
		btnManageGDPRConsent.onClick.RemoveAllListeners ();
		GDPRConsentManager.OnGDPRVerified -= OnGDPRVerifiedEvent;
	}
	/// <summary>
	/// The status argument is ignored. Visibility is decided again from the stored preference,
	/// which defaults to 0 (hidden) when unset.
	/// </summary>
	void OnGDPRVerifiedEvent (bool status)
	{
		if (PlayerPrefs.GetInt ("isGDPRApplicable", 0) == 1) {
			btnManageGDPRConsent.gameObject.SetActive (true);
		} else {
			btnManageGDPRConsent.gameObject.SetActive (false);
		}
	}

	public void ShowToast (string text)
	{
		txtToast.text = text;
		// Each call schedules its own clear one second later, by method name.
		Invoke ("ClearToast", 1f);
	}

	void ClearToast ()
	{
		txtToast.text = string.Empty;
	}

	public void ShowCrossPromo ()
	{
		CrossPromoController.Instance.ShowMRec ();
	}

	public void HideCrossPromo ()
	{
		 
		CrossPromoController.Instance.HideMRec ();
	}

}
