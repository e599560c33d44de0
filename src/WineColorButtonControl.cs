/*
 * Drives one wine-color tile in the store, mirroring the theme tile: it tints the glass and wine
 * previews, shows the tile's state, and on press selects, buys or opens the shop after a short
 * bounce. The selected index lives in PlayerPrefs WineGlassColor, ownership in WineGlassColor plus
 * the index, and coins in Coin. A change also repaints every object tagged WineGlass and the
 * shared wine material, and the parent GenerateWineButton refreshes all tiles. The VIP tile also
 * bobs its glass panel while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WineColorButtonControl : MonoBehaviour {

    /// <summary>
    /// Index into the ThemeManager color and price arrays, set by GenerateWineButton when the tile
    /// is built.
    /// </summary>
    public int wineColorNumber;
    public Image WineGlass;
    public Image Wine;
    public Image CoinImage;
    public Image SelectIndicator;
    public Text usingText;
    public Text pricetext;
    public GameObject StorePanel;
    public GameObject shopPanel;
    /// <summary>
    /// Set by GenerateWineButton on the last color only.
    /// </summary>
    public bool VIPGlass;
    public GameObject VIPImage;
    public GameObject straw;
    public GameObject shadow;
    public Color VIPBGColor;
    public Sprite VIPGlassSprite;
    public Sprite RegularSprite;
    public GameObject WineGlassPanel;
    public GameObject VIPNag;
    /// <summary>
    /// Panel position captured on enable so OnDisable can put it back after the bob.
    /// </summary>
    Vector3 wineGlassPanelPosition;

    // Use this for initialization
    void OnEnable () {
        // Captured before UpdateWineButton runs and before the tween starts.
        wineGlassPanelPosition = WineGlassPanel.transform.localPosition;
        UpdateWineButton();
        if(VIPGlass) //VIP Glass VFX
        {
           // The VIP panel moves 1 unit up over 1.5 s and back, forever, under an id that
           // OnDisable can kill.
           WineGlassPanel.transform.DOLocalMoveY(wineGlassPanelPosition.y + 1, 1.5f, false).SetLoops(-1, LoopType.Yoyo).SetId("WineGlassPanelAnimation").SetEase(Ease.Unset);
        }
    }

    private void OnDisable()
    {
        // Kills every tween with this id, then restores the saved position.
        DOTween.Kill("WineGlassPanelAnimation");
        WineGlassPanel.transform.localPosition = wineGlassPanelPosition;
    }

    /// <summary>
    /// Same bounce as the theme tile: 0.9 scale in 0.1 s, back in 0.1 s, a 0.1 s delay, then the
    /// choice, all on unscaled time; a press while the button is still tweening is ignored.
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
                    // The VIP glass is selected with no ownership or coin check.
                    if (VIPGlass)
                    {                      
                        PlayerPrefs.SetInt("WineGlassColor", wineColorNumber);
                        transform.parent.GetComponent<GenerateWineButton>().UpdateWineButtons();
                        // Each object tagged WineGlass must have WineGlassControl so it can redraw
                        // in the new color.
                        GameObject[] glasses = GameObject.FindGameObjectsWithTag("WineGlass");
                        foreach (GameObject glass in glasses)
                        {
                            glass.GetComponent<WineGlassControl>().UpdateWineGlass();
                        }
                        // The shared material's main color and its _StrokeColor property both take
                        // the new wine color.
                        ThemeManager.Instance.WineMaterial.color = ThemeManager.Instance.wineColor[PlayerPrefs.GetInt("WineGlassColor")];
                        ThemeManager.Instance.WineMaterial.SetColor("_StrokeColor", ThemeManager.Instance.wineColor[PlayerPrefs.GetInt("WineGlassColor")]);
                    }
                    else if (wineColorNumber != PlayerPrefs.GetInt("WineGlassColor") && PlayerPrefs.GetInt("WineGlassColor" + wineColorNumber.ToString()) == 1)
                    {
                        // Owned and not current: select and repaint; pressing the current color
                        // does nothing.
                        PlayerPrefs.SetInt("WineGlassColor", wineColorNumber);
                        transform.parent.GetComponent<GenerateWineButton>().UpdateWineButtons();
                        GameObject[] glasses = GameObject.FindGameObjectsWithTag("WineGlass");
                        foreach (GameObject glass in glasses)
                        {
                            glass.GetComponent<WineGlassControl>().UpdateWineGlass();
                        }
                        ThemeManager.Instance.WineMaterial.color = ThemeManager.Instance.wineColor[PlayerPrefs.GetInt("WineGlassColor")];
                        ThemeManager.Instance.WineMaterial.SetColor("_StrokeColor", ThemeManager.Instance.wineColor[PlayerPrefs.GetInt("WineGlassColor")]);
                    }
                    else if (PlayerPrefs.GetInt("WineGlassColor" + wineColorNumber.ToString()) == 0)
                    {                
                        // Buy when coins cover the price: with 120 coins and a price of 100, 20
                        // remain, the ownership flag WineGlassColor plus the index becomes 1, and
                        // the color is selected.
                        if (PlayerPrefs.GetInt("Coin") >= ThemeManager.Instance.WineColorPrice[wineColorNumber])
                        {
                            if (AudioManager.Instance)
                            {
                                AudioManager.Instance.playSFX("BadgeSFX");
                            }
                            PlayerPrefs.SetInt("WineGlassColor" + wineColorNumber.ToString(), 1);
                            PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") - ThemeManager.Instance.WineColorPrice[wineColorNumber]);
                            // The coin display is refreshed right after the coins are taken.
                            StorePanel.GetComponent<StorePanelControl>().UpdateCoinButtons();
                            PlayerPrefs.SetInt("WineGlassColor", wineColorNumber);
                            GameObject[] glasses = GameObject.FindGameObjectsWithTag("WineGlass");
                            foreach (GameObject glass in glasses)
                            {
                                glass.GetComponent<WineGlassControl>().UpdateWineGlass();
                            }
                            ThemeManager.Instance.WineMaterial.color = ThemeManager.Instance.wineColor[PlayerPrefs.GetInt("WineGlassColor")];
                            ThemeManager.Instance.WineMaterial.SetColor("_StrokeColor", ThemeManager.Instance.wineColor[PlayerPrefs.GetInt("WineGlassColor")]);
                            // In this branch the tiles refresh last, after the glasses and
                            // material.
                            transform.parent.GetComponent<GenerateWineButton>().UpdateWineButtons();
                        }                        
                        else
                        {
                            // Too few coins opens the shop panel instead.
                            shopPanel.SetActive(true);
                        }
                    }
                });
            });
        });
    }

    public void OnWineColorSelectButtonPressed()
    {
        AnimateButtonAndDecide(GetComponent<Button>());
    }

    /// <summary>
    /// Chooses one of four looks, checked in order: current, owned, VIP not owned, or for sale with
    /// its price; the preview tints come first and apply in every state.
    /// </summary>
    public void UpdateWineButton()
    {
        WineGlass.color = ThemeManager.Instance.wineGlassColor[wineColorNumber];
        Wine.color = ThemeManager.Instance.wineColor[wineColorNumber];

        if (wineColorNumber == PlayerPrefs.GetInt("WineGlassColor"))
        {
            CoinImage.gameObject.SetActive(false);
            SelectIndicator.gameObject.SetActive(true);
            pricetext.gameObject.SetActive(false);
            if (VIPGlass)
            {
                // VIP looks move the glass panel to (0, -20) and swap in the VIP sprite, straw,
                // shadow and tile color.
                RectTransform wgp = WineGlassPanel.GetComponent<RectTransform>();
                wgp.anchoredPosition = new Vector2(0, -20);
                WineGlass.sprite = VIPGlassSprite;
                VIPImage.SetActive(true);
                straw.SetActive(true);
                shadow.SetActive(true);
                GetComponent<Image>().color = VIPBGColor;
                usingText.gameObject.SetActive(false);
            }
            else
            {
                // Each non-VIP look sets RegularSprite explicitly, as the Image keeps whatever
                // sprite it last had.
                WineGlass.sprite = RegularSprite;
                usingText.text = "USING";
                usingText.gameObject.SetActive(true);
                // Remembered as LastWineGlassColor only when a non-VIP color is in use; the glass
                // break effect reads it.
                PlayerPrefs.SetInt("LastWineGlassColor", wineColorNumber);
            }
        }
        else if (PlayerPrefs.GetInt("WineGlassColor" + wineColorNumber.ToString()) == 1)
        {
            CoinImage.gameObject.SetActive(false);
            SelectIndicator.gameObject.SetActive(false);
            pricetext.gameObject.SetActive(false);
            if (VIPGlass)
            {
                RectTransform wgp = WineGlassPanel.GetComponent<RectTransform>();
                wgp.anchoredPosition = new Vector2(0, -20);
                WineGlass.sprite = VIPGlassSprite;
                VIPImage.SetActive(true);
                straw.SetActive(true);
                shadow.SetActive(true);
                GetComponent<Image>().color = VIPBGColor;
                usingText.gameObject.SetActive(false);
            }
            else
            {
                WineGlass.sprite = RegularSprite;
                usingText.text = "USE";
                usingText.gameObject.SetActive(true);
            }
        }
        else if(VIPGlass)
        {
            // A VIP glass never shows a price, even when not owned.
            RectTransform wgp = WineGlassPanel.GetComponent<RectTransform>();
            wgp.anchoredPosition = new Vector2(0, -20);
            WineGlass.sprite = VIPGlassSprite;
            CoinImage.gameObject.SetActive(false);
            SelectIndicator.gameObject.SetActive(false);
            pricetext.gameObject.SetActive(false);
            VIPImage.SetActive(true);
            straw.SetActive(true);
            shadow.SetActive(true);
            GetComponent<Image>().color = VIPBGColor;
            usingText.gameObject.SetActive(false);
        }
        else
        {
            WineGlass.sprite = RegularSprite;
            CoinImage.gameObject.SetActive(true);
            SelectIndicator.gameObject.SetActive(false);
            // The price comes from WineColorPrice at this index.
            pricetext.text = ThemeManager.Instance.WineColorPrice[wineColorNumber].ToString();
            pricetext.gameObject.SetActive(true);
            usingText.gameObject.SetActive(false);
        }
    }
}
