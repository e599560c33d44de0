/*
 * Runs a coin shop panel. On enable it registers itself as the static Instance, hides the VIP
 * button and resets the scroll to the top. It routes every button through a press animation before
 * acting. Coins are stored in the Coin preference. Each grant adds to that value and launches
 * flying coin images from the pressed button toward a chosen coin counter, and each coin starts
 * that counter's count-up when it lands. The 100-coin option asks AdController for a rewarded
 * video. Closing the panel refreshes each coin counter that exists.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopPanelControl : MonoBehaviour
{   
    public static ShopPanelControl Instance;
    public Image Coin;
    public Button CloseButton;
    public Button Coins100Button;
    public Button IAP1000Button;
    public Button IAP6000Button;
    public Button IAP13000Button;
    public Button IAP27000Button;
    public Button VIPAccessButton;
    public GameObject VIPPopUpPanel;
    public GameObject IAPLoadingPanel;
    public bool OpeningVIPNag;
    public ScrollRect Content;
    private void OnEnable()
    {
      
        Instance = this;
       VIPAccessButton.gameObject.SetActive(false);

        // A normalized position of 1 is the top of the vertical scroll range, so the list reopens
        // at its first item.
        Content.verticalNormalizedPosition = 1;

    }

    private void OnDisable()
    {
        // Disabling stops the count-up coroutines started on this object, so each existing coin
        // counter is told to ShowImmediate.
        UpdateCoinButtons();
        OpeningVIPNag = false;
    }

    public void OnVIPAccessButtonPressed()
    {
       AnimateButtonAndDecide(VIPAccessButton, "VIP");
    }
     public void OnCloseButtonPressed()
    {
       AnimateButtonAndDecide(CloseButton, "Close");
    }

    public void OnIAPButtonPressed(Button button)
    {
         
        // The "ConsumeButton" case is empty, so this handler only animates the given button.
        AnimateButtonAndDecide(button, "ConsumeButton");
        

    }
    public void On100CoinsButtonPressed()
    {
        AnimateButtonAndDecide(Coins100Button, "100Coins");

    }
    public void Give100Coins()
    {

      
        // Adds to the stored total; a missing Coin key reads as 0, so the first grant sets it to
        // 100.
        PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") + 100);
        CoinShowAnimation(Coins100Button.gameObject);
    }
    
    public void GiveCoinsOnInAppPurchase(int coinAmount)
    {

        

        // Any amount is credited, but only 1000, 6000, 13000 and 27000 have a button for the
        // flying coins to start from; other amounts are added without animation.
        PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin")+coinAmount);
        if(coinAmount==1000)
        {
            CoinShowAnimation(IAP1000Button.gameObject);
        }
        else if (coinAmount == 6000)
        {
            CoinShowAnimation(IAP6000Button.gameObject);
        }

        else if (coinAmount == 13000)
        {   
            CoinShowAnimation(IAP13000Button.gameObject);
        }

        else if (coinAmount == 27000)
        {
            CoinShowAnimation(IAP27000Button.gameObject);
        }

    }

    public void UpdateCoinButtons()
    {
        if (StorePanelControl.Instance)
        {
            StorePanelControl.Instance.CoinButton.GetComponent<ShowCoin>().ShowImmediate();
        }
        if (HomePanelControl.Instance)
        {
            HomePanelControl.Instance.CoinButtton.GetComponent<ShowCoin>().ShowImmediate();
        }
        if (LevelCompletePanelControl.Instance)
        {
            LevelCompletePanelControl.Instance.CoinButton.GetComponent<ShowCoin>().ShowImmediate();
        }
    }
    public void AnimateButtonAndDecide(Button GivenButton, string action)
    {
        if (DOTween.IsTweening(GivenButton.transform))
        {
            return;
        }
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlayButtonSFX();
        }
        float InitialScale = GivenButton.transform.localScale.x;

        GivenButton.transform.DOScale(0.9f * InitialScale, 0.1f).SetUpdate(true).
            OnComplete(() => GivenButton.transform.DOScale(InitialScale, 0.1f).SetUpdate(true).
            OnComplete(() => GivenButton.transform.DOScale(InitialScale, 0).SetDelay(0.1f).SetUpdate(true).
            OnComplete(() =>
            {
                switch (action)
                {
                    case "VIP":
                        VIPPopUpPanel.SetActive(true);
                        OpeningVIPNag = true;
                        break;
                    case "ConsumeButton":
                        
                        break;
                    case "100Coins":
                        // When no rewarded video is available, the player sees a no-connection
                        // dialog instead and no reward type is set.
                        if(Singleton<AdController>.Instance.RewardedVideoAvailable)
                        {   
                            Singleton<AdController>.Instance.RewardType="100Coins";
                            Singleton<AdController>.Instance.ShowRewardedVideo(); 
                        }
                        else
                        {
                            GameCanvasControl.Instance.Show_iOS_Native_Dialouge("No Internet", "We're having trouble connecting to the internet. Please try again later.", "Ok",hasTwoButtons:false);
                        }
                        break;

                    case "Close":
                        gameObject.SetActive(false);
                        break;
                    default:
                        break;
                }


            })));
    
    }
    
    public void CoinShowAnimation(GameObject GivenButtonPosition, int coinAmount = 6)
    {
        // Sound and haptics play only while this panel's own GameObject is active, but the coins
        // fly either way.
        if(AudioManager.Instance && gameObject.activeSelf)
        {
            AudioManager.Instance.playSFX("SpinWheelPrize");
            if(AudioManager.Instance.vibrationOn)
            {
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
            }
        }
        // TimingArray holds coin i at its scattered spot for an extra 0.1 × (i + 1) seconds, so
        // the coins leave one after another. coinAmount cannot exceed its six entries.
        float[] TimingArray = { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f };
        // The target starts as the home panel's counter. The first existing panel, checked in the
        // order store, level-complete, home, decides the target, and its counter is used only when
        // that panel is active.
        GameObject coinButton = HomePanelControl.Instance.CoinButtton.gameObject;
        if(StorePanelControl.Instance)
        {
            if(StorePanelControl.Instance.gameObject.activeSelf)
            {
                coinButton = StorePanelControl.Instance.CoinButton.gameObject;
            }
        }
        else if(LevelCompletePanelControl.Instance)
        {
            if(LevelCompletePanelControl.Instance.gameObject.activeSelf)
           { 
                coinButton = LevelCompletePanelControl.Instance.CoinButton.gameObject;

            }
        }
        else if (HomePanelControl.Instance) 
        {
            if (HomePanelControl.Instance.gameObject.activeSelf)
            {
                coinButton = HomePanelControl.Instance.CoinButtton.gameObject;
            }
        }

        for (int i = 0; i < coinAmount; i++)
        {
            Image newCoin = Instantiate(Coin);
            newCoin.transform.SetParent(this.transform);
            newCoin.transform.position = GivenButtonPosition.transform.position;
            // Each coin scatters to a random point within 100 units of the button on both x and y.
            Vector3 randomPosition = GivenButtonPosition.transform.position + new Vector3(Random.Range(-100f, 100f), Random.Range(-100f, 100f), 0);
            Sequence sequence = DOTween.Sequence();
            sequence.PrependInterval(0f);

            // The sequence scales the coin to 1 instantly, moves it out for 0.25 s, holds it for
            // TimingArray[i] by moving to the same point, then moves it for 0.5 s to the counter's
            // first child; e.g. coin 3 lands after 0.25 + 0.4 + 0.5 = 1.15 s.
            sequence.Append(newCoin.transform.DOScale(1f, 0));
            sequence.Append(newCoin.transform.DOMove(randomPosition, 0.25f));
            sequence.Append(newCoin.transform.DOMove(randomPosition, TimingArray[i]));
            sequence.Append(newCoin.transform.
            DOMove(coinButton.transform.GetChild(0).position, 0.5f).OnComplete(() =>
            {   
                 // On landing, the coin starts the counter's count-up with 0.2 as a coroutine
                 // hosted by this panel, but only while the panel is active. It then plays the
                 // coin sound and destroys itself.
                 if(gameObject.activeSelf)
            {
                StartCoroutine(coinButton.GetComponent<ShowCoin>().IncreaseCoinToShow(0.2f));

            }
                   if (AudioManager.Instance && gameObject.activeSelf)
            {
                AudioManager.Instance.playSFX("Coin");
                
            }
                Destroy(newCoin.gameObject);
            }));
            // The copy is activated after its sequence is built, so an inactive Coin template
            // still yields visible coins.
            newCoin.gameObject.SetActive(true);


        }

    }
}
