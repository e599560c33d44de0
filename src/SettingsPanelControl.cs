/*
 * Drives a settings panel whose buttons all pass through one press animation before their action
 * runs. On enable, it registers itself as the static Instance. It also dims each toggle's icon
 * according to the stored Music, Sound and Vibration preferences, and hides the ads, restore and
 * vibration controls. Each button handler passes a button and an action name to
 * AnimateButtonAndDecide. That method ignores presses while the button is still tweening, plays
 * the button sound, shrinks and restores the button, and then dispatches on the name to a toggle,
 * a link or closing the panel. Toggles flip a 0/1 preference and forward the change to
 * AudioManager when one exists.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SettingsPanelControl : MonoBehaviour
{
    public static SettingsPanelControl Instance;
    public Button BackButton;
    public Button SoundButton;
    public Button MusicButton;
    public Button vibrationButton;
    public Button NoAdsButton;
    public Button RestoreIAPButton;
    public Button RateButton;
    public Button FBButton;
    public Button InstaButton;
    public GameObject IAPLoadingPanel;
    private void OnEnable()
    {
        Instance = this;
        NoAdsButton.gameObject.SetActive(false);

        // A stored 0 means on and shows the icon at full alpha; any other value dims it to 0.25. A
        // key that has never been set reads as 0, so every setting starts on.
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            MusicButton.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            MusicButton.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);
        }

         if (PlayerPrefs.GetInt("Sound") == 0)
        {
            SoundButton.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            SoundButton.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);
        }
        if (PlayerPrefs.GetInt("Vibration") == 0)
        {
            vibrationButton.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            vibrationButton.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);
        }
      


        RestoreIAPButton.gameObject.SetActive(false);
       // Hiding the parent of NoAdsButton also takes any sibling controls under that parent out of
       // view.
       NoAdsButton.transform.parent.gameObject.SetActive(false);



        // This runs on every enable, so the vibration toggle cannot be pressed from this panel
        // while the panel is open.
        vibrationButton.gameObject.SetActive(false);

    }
   

    /// <summary>
    /// These handlers only name a button and an action; the strings must match the cases in
    /// AnimateButtonAndDecide. "NoAds" and "Restore" match no case, so those two buttons only
    /// animate.
    /// </summary>
    public void OnBackButtonPressed()
    {
        AnimateButtonAndDecide(BackButton, "Back");
    }
     public void OnSoundButtonPressed()
    {
        AnimateButtonAndDecide(SoundButton, "Sound");
    }
    public void OnMusicButtonPressed()
    {
        AnimateButtonAndDecide(MusicButton, "Music");
    }
    public void OnvibrationButtonPressed()
    {
        AnimateButtonAndDecide(vibrationButton, "Vibration");
    }
    public void OnNoAdsButtonPressed()
    {
        AnimateButtonAndDecide(NoAdsButton, "NoAds");
    }
    public void OnRestoreIAPButtonPressed()
    {
        AnimateButtonAndDecide(RestoreIAPButton, "Restore");
    }
    public void OnRateButtonPressed()
    {
        AnimateButtonAndDecide(RateButton, "Rate");
    }
    public void OnFBButtonPressed()
    {
        AnimateButtonAndDecide(FBButton, "FBButton");
    }
    public void OnInstaButtonPressed()
    {
        AnimateButtonAndDecide(InstaButton, "InstaButton");
    }


   
    public void MusicButtonActivity()
    {
        
        // Flips the stored Music value between 0 (on) and 1 (off). The icon fade has a duration of
        // 0, so the alpha change shows at once and matches the alpha that OnEnable would set.
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            PlayerPrefs.SetInt("Music", 1);
            MusicButton.transform.GetChild(0).GetComponent<Image>().DOFade(0.25f, 0);
            if(AudioManager.Instance)
            {
                // TurnOffMusic gets false when music is switched off here and true when it is
                // switched on.
                AudioManager.Instance.TurnOffMusic(false);
            }
        }
        else
        {
        
            PlayerPrefs.SetInt("Music", 0);
            MusicButton.transform.GetChild(0).GetComponent<Image>().DOFade(1f, 0);
            if (AudioManager.Instance)
            {
                AudioManager.Instance.TurnOffMusic(true);
            }
        }
        
    }

    public void VibrationButtonActivity()
    {

        if (PlayerPrefs.GetInt("Vibration") == 0)
        {
            // Uses the same 0/1 scheme as music, but the change reaches AudioManager by setting
            // its vibrationOn field directly.
            PlayerPrefs.SetInt("Vibration", 1);
            vibrationButton.transform.GetChild(0).GetComponent<Image>().DOFade(0.25f, 0);
            if (AudioManager.Instance)
            {
                AudioManager.Instance.vibrationOn = false;
            }
        }
        else
        {

            PlayerPrefs.SetInt("Vibration", 0);
            vibrationButton.transform.GetChild(0).GetComponent<Image>().DOFade(1f, 0);
            if (AudioManager.Instance)
            {
                AudioManager.Instance.vibrationOn = true;
            }
        }

    }

    public void SoundButtonActivity()
    {

        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            PlayerPrefs.SetInt("Sound", 1);
            SoundButton.transform.GetChild(0).GetComponent<Image>().DOFade(0.25f, 0);
            if (AudioManager.Instance)
            {
                AudioManager.Instance.TurnOffSound(false);
            }
        }
        else
        {

            PlayerPrefs.SetInt("Sound", 0);
            SoundButton.transform.GetChild(0).GetComponent<Image>().DOFade(1f, 0);
            if (AudioManager.Instance)
            {
                AudioManager.Instance.TurnOffSound(true);
            }
        }

    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
    public void AnimateButtonAndDecide(Button GivenButton, string action)
    {
        // A press on a button that is still animating is dropped, so rapid taps cannot queue a
        // second action.
        if (DOTween.IsTweening(GivenButton.transform))
        {
            return;
        }
        // The sound button passes soundButton:true to PlayButtonSFX; every other button uses the
        // default.
        if (AudioManager.Instance && action == "Sound")
        {
            AudioManager.Instance.PlayButtonSFX(soundButton:true);
        }
        else if(AudioManager.Instance)
        {
            AudioManager.Instance.PlayButtonSFX();
        }
        // Only the x scale is read, and DOScale(float) applies it to every axis, so a button with
        // unequal axes ends up uniformly scaled at its x value.
        float InitialScale = GivenButton.transform.localScale.x;

        // SetUpdate(true) runs these tweens on unscaled time, so presses still work when
        // Time.timeScale is 0. The chain goes 0.1 s down to 90% and 0.1 s back, then runs a
        // zero-length tween after a 0.1 s delay, so the action fires about 0.3 s after the press;
        // e.g. a button at scale 1.2 dips to 1.08.
        GivenButton.transform.DOScale(0.9f*InitialScale,0.1f).SetUpdate(true).
            OnComplete(()=> GivenButton.transform.DOScale(InitialScale,0.1f).SetUpdate(true).
            OnComplete(()=> GivenButton.transform.DOScale(InitialScale,0).SetDelay(0.1f).SetUpdate(true).
            OnComplete(() =>
            {
                switch (action)
                {
                    case "Back":
                        // Deactivating the panel closes it; the next activation runs OnEnable
                        // again and refreshes the icons from the stored preferences.
                        gameObject.SetActive(false);
                        break;
                     case "Sound":
                        SoundButtonActivity();
                        break;
                         case "Music":
                        MusicButtonActivity();
                        break;
                         case "Vibration":
                        VibrationButtonActivity();
                        break;
                         case "Rate":
                   // The three link actions each pass a fixed address to Application.OpenURL
                   // through OpenUrl.
                   OpenUrl("market://details?id=com.custom.spillit");
                        break;
                         case "FBButton":
                        OpenUrl("https://facebook.com/belvotec/");                       
                        break;
                         case "InstaButton":
                        OpenUrl("https://www.instagram.com/belvotecgames/");           
                        break;
                         default:
                        break;
                }


            })));
    }



}
