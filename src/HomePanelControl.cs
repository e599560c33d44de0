/*
 * Runs the home screen, where every button press goes through one shared animation that opens the
 * chosen panel or starts play. Each OnEnable registers the static Instance and hides the NoAds
 * button and the store badge. The first enable also plays the VIP badge entrance. Update then
 * shows the store badge whenever ThemeManager reports that a ball, wine or theme can be bought.
 * PlayVIPBadgeAnimationForSubscription replays the badge with sound, haptics and confetti, then
 * opens the fortune wheel in VIP mode.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomePanelControl : MonoBehaviour 
{

	/// <summary>
	/// Assigned in OnEnable and never reset here. AdController tests it before hiding NoAdsButton.
	/// </summary>
	public static HomePanelControl Instance;

	[SerializeField]
	public Button 	PlayButton,NoAdsButton, StoreButton,LevelSelectButton,SettingsButton,CoinButtton;

	[SerializeField]
	public GameObject StorePanel,SettingPanel,shopPanel,IAPLoadingPanel;
	/// <summary>
	/// While true, AnimateButtonAndDecide ignores every press.
	/// </summary>
	public bool HomeButtonsLocked = false;

	[SerializeField]
	public Image Coin,VIPBadge;

	/// <summary>
	/// Limits the entrance animation to the first enable. The subscription animation sets it too,
	/// so later enables skip the entrance.
	/// </summary>
	public bool VIPBadgeAnimationPlayed;

	[SerializeField]
	public GameObject ConfettiParticle, FortuneWheelPanel;

	void OnEnable()
	{
        // Starts the badge at 1.75 scale and fully transparent. After 0.5 s it shrinks to 0.8 with
        // a back ease and fades in over 0.25 s.
        if (!VIPBadgeAnimationPlayed)
        {
            VIPBadge.transform.localScale = 1.75f * Vector3.one;
            VIPBadge.color = new Color(1f, 1f, 1f, 0f);
            VIPBadge.transform.DOScale(0.8f, 0.25f).SetEase(Ease.InBack).SetDelay(0.5f);
            VIPBadge.DOFade(1f, 0.25f).SetDelay(0.5f);
            VIPBadge.gameObject.SetActive(true);
            VIPBadgeAnimationPlayed = true;
        }
		// Hidden every time the panel is enabled, whatever the purchase state.
		NoAdsButton.gameObject.SetActive(false);
		Instance = this;
        // Child 0 is the store badge that Update switches on and off each frame.
        StoreButton.transform.GetChild(0).gameObject.SetActive(false);
    }

    public void PlayVIPBadgeAnimationForSubscription()
    {
        VIPBadge.transform.localScale = 1.75f * Vector3.one;
        VIPBadge.color = new Color(1f, 1f, 1f, 0f);
        VIPBadge.transform.DOScale(0.8f, 0.25f).SetEase(Ease.InBack).SetDelay(0.25f).OnComplete(() =>
        {
            if (AudioManager.Instance)
            {
                AudioManager.Instance.playSFX("BadgeSFX", 1f);
                if (AudioManager.Instance.vibrationOn)
                {
                    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
                }
            }
            GameObject Particle = Instantiate(ConfettiParticle);
            // The badge's transform position is treated as screen coordinates. The particle keeps
            // its own z, so it stays at its prefab depth.
            Vector3 WorldPosition = Camera.main.ScreenToWorldPoint(VIPBadge.transform.position);
            Particle.transform.position = new Vector3(WorldPosition.x, WorldPosition.y, Particle.transform.position.z);
            Particle.SetActive(true);
            if (AudioManager.Instance)
            {
                AudioManager.Instance.playSFX("ConfettiSFX", 1f);
            }
            // A two-second tween to the scale the badge already has acts as a pause before the
            // fortune wheel opens with VIPSPIN set.
            VIPBadge.transform.DOScale(0.8f, 2f).OnComplete(() =>
            {
                FortuneWheelPanel.GetComponent<FortuneWheelPanelControl>().VIPSPIN = true;
                FortuneWheelPanel.SetActive(true);
            });
        });
        VIPBadge.DOFade(1f, 0.25f).SetDelay(0.25f);
        VIPBadge.gameObject.SetActive(true);
        VIPBadgeAnimationPlayed = true;
    }

    void Update()
    {
        // Reads three ThemeManager flags every frame, so the badge follows purchases without any
        // event.
        StoreButton.transform.GetChild(0).gameObject.SetActive(ThemeManager.Instance.BallCanBeBought || ThemeManager.Instance.WineCanBeBought || ThemeManager.Instance.ThemeCanBeBought);
    }

    public void OnPlayButtonPressed()
    {
        AnimateButtonAndDecide(PlayButton, "Play");
    }

    public void OnNoAdsButtonPressed()
    {
        AnimateButtonAndDecide(NoAdsButton, "NoAds");
    }

    public void OnStoreButtonPressed()
    {
        AnimateButtonAndDecide(StoreButton, "Store");
    }

    public void OnLevelSelectButtonPressed()
    {
        AnimateButtonAndDecide(LevelSelectButton, "Level");
    }

    public void OnSettingsButtonPressed()
    {
        AnimateButtonAndDecide(SettingsButton,"Settings");
    }

    public void OnCoinButttonPressed()
    {
        AnimateButtonAndDecide(CoinButtton, "Coin");
    }

    /// <summary>
    /// Ignores the press while the button is still tweening, which blocks double taps, or while
    /// HomeButtonsLocked is set. The button scales to 90% and back in 0.1 s each. A zero-length
    /// tween delayed by 0.1 s then runs the action. SetUpdate(true) uses unscaled time, so the
    /// sequence still completes when Time.timeScale is 0. For example, a 1.0-scale button dips to
    /// 0.9, and its action fires about 0.3 s after the press.
    /// </summary>
    public void AnimateButtonAndDecide(Button GivenButton,string action)
    {
        if (DOTween.IsTweening(GivenButton.transform) || HomeButtonsLocked)
        {
            return;
        }

        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlayButtonSFX(false);
        }

        float InitialScale = GivenButton.transform.localScale.x;
        GivenButton.transform.DOScale(0.9f * InitialScale, 0.1f).SetUpdate(true).OnComplete(delegate
        {
            GivenButton.transform.DOScale(InitialScale, 0.1f).SetUpdate(true).OnComplete(delegate
            {
                GivenButton.transform.DOScale(InitialScale, 0).SetDelay(0.1f).SetUpdate(true).OnComplete(delegate
                {
                    switch (action)
                    {
                        case "Play":
                            {
                                GameCanvasControl.Instance.FromPlayButton = true;
                                GameCanvasControl.Instance.OnPlayButtonClicked();
                            }
                            break;
                        // The NoAds press plays the animation but does nothing afterwards.
                        case "NoAds":
                            {
                            }
                            break;
                        case "Store":
                            {
                                // Stores a 1 under LCStoreButtonPressed in PlayerPrefs before
                                // opening the store.
                                PlayerPrefs.SetInt("LCStoreButtonPressed", 1);
                                StorePanel.SetActive(true);
                            }
                            break;
                        case "Level":
                            {
                                GameCanvasControl.Instance.OpenLevelPanel();
                            }
                            break;
                        case "Settings":
                            {
                                SettingPanel.SetActive(true);
                            }
                            break;
                        case "Coin":
                            {
                                shopPanel.SetActive(true);
                            }
                            break;
                    }
                });
            });
        });
    }
}
