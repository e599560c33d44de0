/*
 * Drives one theme tile in the store: it shows the theme's background and floor, marks whether the
 * theme is in use, owned, VIP or for sale, and on press plays a bounce and then selects the theme,
 * buys it or opens the shop. Ownership is kept in PlayerPrefs as Theme plus the number set to 1,
 * the current theme in Theme, and coins in Coin. After a change it asks the parent
 * GenerateThemeButton to refresh all tiles.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ThemeButtonControl : MonoBehaviour {

    public int ThemeNumber;
    public Image BG;
    public Image Floor;
    public Image CoinImage;
    public Image SelectIndicator;
    public Text usingText;
    public Text pricetext;
    public GameObject StorePanel;
    public GameObject shopPanel;
    public bool VIPTheme;
    public GameObject VIPImage;
    public Color VIPBGColor;
    public GameObject VIPNag;

    // Use this for initialization
    void OnEnable () {
        UpdateThemeButton();
	} 

    /// <summary>
    /// Scales the button to 0.9 of its size in 0.1 s, back in 0.1 s, then after a 0.1 s delay
    /// applies the choice; SetUpdate(true) runs this on unscaled time, so it still works while
    /// timeScale is 0, and a press during the bounce is ignored.
    /// </summary>
    void AnimateButtonAndDecide(Button GivenButton)
    {
        //DOTween 'Playing' check
        if (DOTween.IsTweening(GivenButton.transform))
            return;

        // Calling Audio SFXs
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlayButtonSFX();
        }

        // Only the x scale is read, and the tweens apply it to all axes.
        float InitialScale = GivenButton.transform.localScale.x;

        //Scaling Down
        GivenButton.transform.DOScale(0.9f * InitialScale, 0.1f).SetUpdate(true).OnComplete(() =>
        {
            //Scaling Up
            GivenButton.transform.DOScale(InitialScale, 0.1f).SetUpdate(true).OnComplete(() =>
            {
                //Reseting Back
                GivenButton.transform.DOScale(InitialScale, 0.0f).SetDelay(0.1f).SetUpdate(true).OnComplete(() =>
                {
                    // A VIP theme is selected with no ownership or coin check.
                    if (VIPTheme)
                    {
                        PlayerPrefs.SetInt("Theme", ThemeNumber);
                        transform.parent.GetComponent<GenerateThemeButton>().UpdateThemeButtons();
                    }
                    else if (ThemeNumber != PlayerPrefs.GetInt("Theme") && PlayerPrefs.GetInt("Theme" + ThemeNumber.ToString()) == 1)
                    {
                        // Owned and not current: just select it; pressing the current theme does
                        // nothing.
                        PlayerPrefs.SetInt("Theme", ThemeNumber);
                        transform.parent.GetComponent<GenerateThemeButton>().UpdateThemeButtons();
                    }
                    else if (PlayerPrefs.GetInt("Theme" + ThemeNumber.ToString()) == 0)
                    {
                        // Unowned: buy when coins cover the price, so 500 coins and a price of 300
                        // leave 200, then mark it owned and select it.
                        if (PlayerPrefs.GetInt("Coin") >= ThemeManager.Instance.ThemePrice[ThemeNumber])
                        {
                            if (AudioManager.Instance)
                            {
                                AudioManager.Instance.playSFX("BadgeSFX");
                            }
                            PlayerPrefs.SetInt("Theme" + ThemeNumber.ToString(), 1);
                            PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") - ThemeManager.Instance.ThemePrice[ThemeNumber]);
                            // Refresh the coin display after the deduction.
                            StorePanel.GetComponent<StorePanelControl>().UpdateCoinButtons();
                            PlayerPrefs.SetInt("Theme", ThemeNumber);
                            transform.parent.GetComponent<GenerateThemeButton>().UpdateThemeButtons();
                        }
                        else
                        {
                            // Not enough coins opens the shop panel.
                            shopPanel.SetActive(true);
                        }
                    }
                });
            });
        });
    }

    public void OnThemeButtonButtonPressed()
    {
        AnimateButtonAndDecide(GetComponent<Button>());  
    }

    /// <summary>
    /// Sets the tile to one of four states, checked in order: current, owned, VIP not owned, or for
    /// sale with its price.
    /// </summary>
    public void UpdateThemeButton()
    {
        BG.sprite = ThemeManager.Instance.BackGroundSprite[ThemeNumber];
        Floor.sprite = ThemeManager.Instance.FloorSprite[ThemeNumber];

        if (ThemeNumber == PlayerPrefs.GetInt("Theme"))
        {
            CoinImage.gameObject.SetActive(false);
            SelectIndicator.gameObject.SetActive(true);
            pricetext.gameObject.SetActive(false);

            if (VIPTheme)
            {
                GetComponent<Image>().color = VIPBGColor;
                VIPImage.SetActive(true);
                usingText.gameObject.SetActive(false);
            }
            else
            {
                usingText.text = "USING";
                usingText.gameObject.SetActive(true);
                // Only a non-VIP theme in use is remembered as LastTheme.
                PlayerPrefs.SetInt("LastTheme", ThemeNumber);
            }           
        }
        else if (PlayerPrefs.GetInt("Theme" + ThemeNumber.ToString()) == 1)
        {
            CoinImage.gameObject.SetActive(false);
            SelectIndicator.gameObject.SetActive(false);
            pricetext.gameObject.SetActive(false);

            if (VIPTheme)
            {
                GetComponent<Image>().color = VIPBGColor;
                VIPImage.SetActive(true);
                usingText.gameObject.SetActive(false);
            }
            else
            {
                usingText.text = "USE";
                usingText.gameObject.SetActive(true);
            }
        }
        else if (VIPTheme)
        {
            // A VIP theme never shows a price, even when not owned.
            CoinImage.gameObject.SetActive(false);
            SelectIndicator.gameObject.SetActive(false);
            pricetext.gameObject.SetActive(false);
            GetComponent<Image>().color = VIPBGColor;
            VIPImage.SetActive(true);
            usingText.gameObject.SetActive(false);
        }
        else
        {
            CoinImage.gameObject.SetActive(true);
            SelectIndicator.gameObject.SetActive(false);
            pricetext.text = ThemeManager.Instance.ThemePrice[ThemeNumber].ToString();
            pricetext.gameObject.SetActive(true);
            usingText.gameObject.SetActive(false);
        }
    }
}
