/*
 * Runs the end-of-level panel. On enable in a gameplay scene it hides every sub-panel, shows the
 * earned stars and labels the level. DecideBasedOnStarCount then picks one of three paths. Zero
 * stars opens the skip panel, whose scale-in completes by calling OpenRestOfThePanel. Exactly two
 * stars, with a rewarded video ready, offers the extra-star panel. Any other case runs the star
 * panel's badge animation. OpenRestOfThePanel pays coins for newly beaten star counts, advances
 * the saved CurrentLevel and pops the buttons in one after another. Every button routes through
 * AnimateButtonAndDecide, which plays a press bounce before acting.
 */
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelCompletePanelControl : MonoBehaviour
{
    /// <summary>
    /// Set again on each OnEnable, so it points at the most recently enabled panel.
    /// </summary>
    public static LevelCompletePanelControl Instance;
    /// <summary>
    /// Copied from GameCanvasControl on enable and raised to 3 by RewardRestStars;
    /// OpenRestOfThePanel pays coins against this value.
    /// </summary>
    public int numberOfStars;
    public GameObject StarPanel;
    public GameObject SkipPanel;
    public GameObject ExtraStarPanel;
    public GameObject TopPanel;
    public GameObject starCoinPanel;
    public GameObject StorePanel;
    public GameObject shopPanel;
    public GameObject ButtonPanel;
    public GameObject IAPLoadingPanel;
    public Button HomeButton;
    public Button CoinButton;
    public Button StarCollectButon;
    public Button SkipButton;
    public Button RewardVideoButton;
    public Button NextButton;
    public Button RetryButton;
    public Button NoAdsButton;
    public Button ThemeButton;
    public Button LevelButton;
    public Text LevelNumberText;
    public Text StarCoinText;
    public Image Coin;
    /// <summary>
    /// Written by the Retry and Next actions, then compared with the loaded scene's build index in
    /// OnSceneLoaded.
    /// </summary>
    private int currentLevelNumber;

    public GameObject GiftGivingPanel;
    public GameObject VIPNag;
    public GameObject UIOverLayImage;
    /// <summary>
    /// Incremented once per DecideBasedOnStarCount call after the player has passed level 25.
    /// </summary>
    public int VIPCounter;
    public int VIPCounterMileStone = 10;

    private void OnEnable()
    {
        Instance = this;
        // Build index 0 is the scene that Home loads; there no level state is set up, but the
        // scene-load handler is still subscribed below.
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            GameManager.Instance.currentLevelRetryNumber = 0;
            // Runs before the stars are shown, so scales and looping tweens left from an earlier
            // completion are cleared first.
            resetLevelCompletePanel();
            numberOfStars = GameCanvasControl.Instance.currentStarCount;
            StarPanel.GetComponent<StarPanelActivity>().DisplayStar(numberOfStars);
            StarPanel.SetActive(true);
            LevelNumberText.text = "LEVEL " + PlayerPrefs.GetInt("CurrentLevel").ToString();
        }
        // Paired with the unsubscribe in OnDisable; without it, each enable would add another copy
        // of the handler.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }
    void Start()
    {

    }
    void Update()
    {
        // Runs every frame. The theme button's first child stays visible while any ball, wine or
        // theme can be bought, or until the Store action has stored LCStoreButtonPressed as 1.
        ThemeButton.transform.GetChild(0).gameObject.SetActive(
            ThemeManager.Instance.BallCanBeBought ||
            ThemeManager.Instance.WineCanBeBought ||
            ThemeManager.Instance.ThemeCanBeBought ||
            PlayerPrefs.GetInt("LCStoreButtonPressed") == 0);
    }

    public void DecideBasedOnStarCount(int numberOfStar)
    {
        // The VIPNag25level flag persists, so counting continues even after CurrentLevel wraps
        // back to 1 past the last level.
        if (PlayerPrefs.GetInt("VIPNag25level") == 1 || PlayerPrefs.GetInt("CurrentLevel") > 25)
        {
            PlayerPrefs.SetInt("VIPNag25level", 1);
            VIPCounter++;
        }

        // Nothing happens unless GameManager has marked the level as over.
        if (GameManager.Instance.LevelOver == true)
        {
            if (numberOfStar == 0)
            {
                if (SDKManager.Instance)
                    SDKManager.Instance.levelSkipEvent(PlayerPrefs.GetInt("CurrentLevel"));

                // resetLevelCompletePanel leaves SkipPanel at zero scale, so this pop-in is
                // visible; OpenRestOfThePanel runs only once the 0.25s tween completes.
                SkipPanel.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    OpenRestOfThePanel();

                });
                SkipPanel.SetActive(true);
            }
            else
            {
                // The offer needs exactly two stars (more than 1, less than 3), a ready rewarded
                // video and a saved best below three for this level.
                if (Singleton<AdController>.Instance.RewardedVideoAvailable && numberOfStar > 1 && numberOfStar < 3 && Level_json_manager.Instance.GetLevelStarTaken(PlayerPrefs.GetInt("CurrentLevel")) != 3)
                {
                    OpenExtraStarPanel();
                }
                else
                {
                    StarPanel.GetComponent<StarPanelActivity>().CompleteBadgeAnimation();
                }
            }

        }
    }
    public void OpenExtraStarPanel()
    {
        // Children 3, 4 and 2 pop in 0.1s apart. Child 4 starts a pulse once its own scale-in
        // ends; the pulse's ID lets reset and the Collect press kill it.
        ExtraStarPanel.transform.GetChild(3).DOScale(1, 0.25f).SetEase(Ease.OutBack);
        ExtraStarPanel.transform.GetChild(4).DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
        {
            Sequence CollectButtonFocusAnimation = DOTween.Sequence();
            // One loop is a 1s pause, then two 0.2s grow-and-shrink pulses to 1.1, about 1.8s in
            // all. SetLoops(-1) repeats it until it is killed by ID.
            CollectButtonFocusAnimation.PrependInterval(1f);
            CollectButtonFocusAnimation.Append(ExtraStarPanel.transform.GetChild(4).DOScale(1.1f, 0.2f));
            CollectButtonFocusAnimation.Append(ExtraStarPanel.transform.GetChild(4).DOScale(1f, 0.2f));
            CollectButtonFocusAnimation.Append(ExtraStarPanel.transform.GetChild(4).DOScale(1.1f, 0.2f));
            CollectButtonFocusAnimation.Append(ExtraStarPanel.transform.GetChild(4).DOScale(1f, 0.2f));
            CollectButtonFocusAnimation.SetLoops(-1).SetId("CollectButtonFocusAnimation");
        });
        ExtraStarPanel.transform.GetChild(2).DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);
        ExtraStarPanel.SetActive(true);
    }

    public void OpenRestOfThePanel()
    {
        TopPanel.SetActive(true);
        int coinsToGive = 0;
        // Read before CurrentLevel is advanced below, so every check here uses the number of the
        // level just finished.
        int currentLevel = PlayerPrefs.GetInt("CurrentLevel");
        bool showReviewPanel = false;
        bool shouldShowVIPNag = false;

        // A review is due at level 20 and every 15 levels after it (20, 35, 50...). Each of these
        // levels is offered once, tracked by its own ReviewShown key; ShowOnNextLevel carries a
        // postponed review to the next completion.
        if (currentLevel == 20 || (currentLevel > 20 && (currentLevel - 20) % 15 == 0))
        {
            PlayerPrefs.SetInt("ReviewLevel", currentLevel);
            if (PlayerPrefs.GetInt("ReviewShown" + PlayerPrefs.GetInt("ReviewLevel").ToString()) == 0)
            {
                showReviewPanel = true;
            }

        }
        else if (PlayerPrefs.GetInt("ShowOnNextLevel") == 1)
        {
            showReviewPanel = true;
        }

        // Coins are paid only for beating the saved best: 5 per new star, then doubled. Example:
        // best 1, now 3 gives 5*(3-1)=10, doubled to 20. The best is then raised, so a replay with
        // the same stars pays nothing.
        if (Level_json_manager.Instance.GetLevelStarTaken(currentLevel) < numberOfStars)
        {
            coinsToGive = 5 * (numberOfStars - Level_json_manager.Instance.GetLevelStarTaken(currentLevel));
            coinsToGive *= 2;
            PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") + coinsToGive);
            Level_json_manager.Instance.SetLevelStarTaken(currentLevel, numberOfStars);

        }
        if (SDKManager.Instance)
            SDKManager.Instance.levelCompleteEvent(currentLevel);

        int nextLevel = currentLevel + 1;
        // Scene build indices double as level numbers. Past the last scene, a Facebook app event
        // is logged and CurrentLevel wraps to 1.
        if (nextLevel >= SceneManager.sceneCountInBuildSettings)
        {
            FB.LogAppEvent("All Level Completed", 1f);
            PlayerPrefs.SetInt("CurrentLevel", 1);
        }
        else
        {
            PlayerPrefs.SetInt("CurrentLevel", nextLevel);
        }
        // The next level is marked with progress status 1 only if it lies within TotalLevel.
        if (nextLevel <= GameManager.Instance.TotalLevel)
        {
            Level_json_manager.Instance.SetLevelProgressStatus(currentLevel + 1, 1);
        }

        // Accumulated delay that staggers the pop-ins. The coin panel starts at 0, the reward
        // button at +0.15, Next 0.20 later, and Retry, Theme and Level 0.15 after that.
        float timeToWait = 0.0f;

        if (showReviewPanel && shouldShowVIPNag == true)
        {
            PlayerPrefs.SetInt("ShowOnNextLevel", 1);
        }
        else if (showReviewPanel)
        {
            // The level is marked as reviewed before the dialog opens, so it is not offered again;
            // OpenPopUpRateAndroid then applies its own stricter level test.
            PlayerPrefs.SetInt("ReviewShown" + PlayerPrefs.GetInt("ReviewLevel").ToString(), 1);
            PlayerPrefs.SetInt("ShowOnNextLevel", 0);
            OpenPopUpRateAndroid(currentLevel);
        }
        if (coinsToGive > 0)
        {
            StarCoinText.text = coinsToGive.ToString();
            starCoinPanel.transform.DOScale(1, 0.25f).SetDelay(timeToWait);
            starCoinPanel.SetActive(true);
            timeToWait += 0.15f;
        }

        // The reward button appears only for two or more stars. Its type depends on the level: 16,
        // 26, 36... get 2; other multiples of 5 get 1; the rest get 0. Example: level 26 gives 2,
        // 25 gives 1 ((25-16)%10 is 9) and 27 gives 0.
        if (numberOfStars > 1)
        {
            RewardVideoButton.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(timeToWait);
            if (currentLevel >= 16 && (currentLevel - 16) % 10 == 0)
            {
                RewardVideoButton.GetComponent<RewardedVideoControl>().type = 2;
            }
            else if (currentLevel % 5 == 0)
            {
                RewardVideoButton.GetComponent<RewardedVideoControl>().type = 1;
            }
            else
            {
                RewardVideoButton.GetComponent<RewardedVideoControl>().type = 0;
            }
            RewardVideoButton.gameObject.SetActive(true);
            timeToWait += 0.20f;
        }
        // This completion callback fires after Next has finished scaling in; it is where the VIP
        // nag would open.
        NextButton.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(timeToWait).OnComplete(() =>
        {
            if (shouldShowVIPNag)
            {
                PlayerPrefs.SetInt("VIPShow" + PlayerPrefs.GetInt("VIPNagLevel").ToString(), 1);
                VIPNag.SetActive(true);
            }
        });
        timeToWait += 0.15f;

        RetryButton.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(timeToWait);

        // The No Ads button is hidden here, and its action in AnimateButtonAndDecide does nothing.
        NoAdsButton.gameObject.SetActive(false);
        ThemeButton.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(timeToWait);
        LevelButton.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(timeToWait);

        ButtonPanel.SetActive(true);

        if (coinsToGive > 0)
        {
            // One flying coin is spawned per 5 coins awarded. Each coin holds at its midpoint for
            // offset[i], so arrivals are spaced 0.15s apart. Example: three stars over a saved
            // zero pay 30 coins, which means six flying coins, one per offset.
            float[] offset = { 0.15f, 0.3f, 0.45f, 0.6f, 0.75f, 0.9f };
            for (int i = 0; i < coinsToGive / 5; i++)
            {
                Image newCoin = Instantiate(Coin);
                newCoin.transform.SetParent(this.transform);
                newCoin.transform.position = starCoinPanel.transform.position;
                // The midpoint is a random point 20 to 50 units left or right and 30 to 50 units
                // above the coin panel.
                Vector3 MiddlePosition = starCoinPanel.transform.position + new Vector3(UnityEngine.Random.Range(-50f, 20f), UnityEngine.Random.Range(30f, 50f), 0);
                Sequence moveCoinAnimation = DOTween.Sequence();
                moveCoinAnimation.PrependInterval(timeToWait);
                // The zero-duration tween snaps the coin to scale 1 once the shared delay has
                // passed.
                moveCoinAnimation.Append(newCoin.transform.DOScale(1, 0.00f));
                moveCoinAnimation.Append(newCoin.transform.DOMove(MiddlePosition, 0.25f));
                moveCoinAnimation.Append(newCoin.transform.DOMove(MiddlePosition, offset[i]));
                // On arrival each coin steps the coin counter and plays a sound, then destroys
                // itself. Both effects are skipped if the panel was deactivated meanwhile, because
                // Unity cannot start a coroutine on an inactive object.
                moveCoinAnimation.Append(newCoin.transform.DOMove(CoinButton.transform.GetChild(0).position, 0.50f).OnComplete(() =>
                {
                    if (this.gameObject.activeSelf)
                    {
                        StartCoroutine(CoinButton.GetComponent<ShowCoin>().IncreaseCoinToShow(0.20f));
                    }
                    if (AudioManager.Instance && this.gameObject.activeSelf)
                    {
                        AudioManager.Instance.playSFX("Coin");
                    }
                    Destroy(newCoin.gameObject);
                }));
                newCoin.gameObject.SetActive(true);
            }
        }
        // The coin panel scales back out one second after the last staggered start delay.
        starCoinPanel.transform.DOScale(0, 0.25f).SetEase(Ease.InBack).SetDelay(timeToWait + 1f);
    }
    /// <summary>
    /// Shows an interstitial only if AdController reports one ready; otherwise the call does
    /// nothing.
    /// </summary>
    public void ShowInterestitialOnDelay()
    {
        if (Singleton<AdController>.Instance.interstitialAvailable)
        {
            Singleton<AdController>.Instance.ShowInterstitial();
        }
    }
    /// <summary>
    /// Puts every part back to hidden. Scales are set to zero so the DOScale(1) pop-ins start from
    /// nothing, and the looping Collect pulse is killed.
    /// </summary>
    public void resetLevelCompletePanel()
    {
        TopPanel.SetActive(false);
        StarPanel.SetActive(false);
        SkipPanel.transform.localScale = Vector3.zero;
        SkipPanel.SetActive(false);
        ExtraStarPanel.SetActive(false);
        DOTween.Kill("CollectButtonFocusAnimation");
        foreach (Transform child in ExtraStarPanel.transform)
        {
            child.transform.localScale = Vector3.zero;
        }
        RewardVideoButton.gameObject.SetActive(false);
        RewardVideoButton.transform.localScale = Vector3.zero;
        NextButton.transform.localScale = Vector3.zero;
        RetryButton.transform.localScale = Vector3.zero;
        NoAdsButton.transform.localScale = Vector3.zero;
        ThemeButton.transform.localScale = Vector3.zero;
        LevelButton.transform.localScale = Vector3.zero;
        starCoinPanel.SetActive(false);
        starCoinPanel.transform.localScale = Vector3.zero;
        GiftGivingPanel.transform.localScale = Vector3.zero;
        GiftGivingPanel.SetActive(false);
        ButtonPanel.SetActive(false);
    }

    public void OnStarCollectButtonPressed()
    {
        AnimateButtonAndDecide(StarCollectButon, "Collect");
    }

    public void OnSkipButtonPressed()
    {
        AnimateButtonAndDecide(SkipButton, "Skip");
    }

    public void OnNextButtonPressed()
    {
        AnimateButtonAndDecide(NextButton, "Next");
    }

    public void OnRetryButtonPressed()
    {
        AnimateButtonAndDecide(RetryButton, "Retry");
    }

    public void OnHomeButtonPressed()
    {
        AnimateButtonAndDecide(HomeButton, "Home");
    }

    public void OnNoAdsButtonPressed()
    {
        AnimateButtonAndDecide(NoAdsButton, "NoAds");
    }

    public void OnStoreButtonPressed()
    {
        AnimateButtonAndDecide(ThemeButton, "Store");
    }

    public void OnLevelButtonPressed()
    {
        AnimateButtonAndDecide(LevelButton, "Level");
    }

    public void OnCoinButtonPressed()
    {
        AnimateButtonAndDecide(CoinButton, "Coin");
    }

    public void OnRewardVideoButtonPressed()
    {
        AnimateButtonAndDecide(RewardVideoButton, "RewardVideo");
    }

    public void RewardRestStars()
    {
        // Fills in the stars still missing, hides the offer and sets numberOfStars to 3, so later
        // coin payouts count three stars.
        StarPanel.GetComponent<StarPanelActivity>().GiveRestOfTheStars(numberOfStars);
        ExtraStarPanel.SetActive(false);
        numberOfStars = 3;
    }


    public void AnimateButtonAndDecide(Button GivenButton, string action)
    {
        // The looping pulse must be killed and the scale restored first; otherwise the IsTweening
        // check below would ignore every press on this button.
        if (GivenButton == StarCollectButon)
        {
            DOTween.Kill("CollectButtonFocusAnimation");
            GivenButton.transform.localScale = Vector3.one;
        }
        // Presses are ignored while the button is still tweening, which blocks double taps and
        // taps during its pop-in.
        if (DOTween.IsTweening(GivenButton.transform))
        {
            return;
        }
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlayButtonSFX();
        }
        // The bounce shrinks the button to 90% of its current scale in 0.1s and restores it in
        // 0.1s. A zero-length tween with a 0.1s delay then adds a pause, so the action runs after
        // about 0.3s. SetUpdate(true) runs these on unscaled time, so they still play when
        // timeScale is 0.
        float InitialScale = GivenButton.transform.localScale.x;
        GivenButton.transform.DOScale(0.9f * InitialScale, 0.10f).SetUpdate(true).OnComplete(() =>
        {
            GivenButton.transform.DOScale(InitialScale, 0.10f).SetUpdate(true).OnComplete(() =>
            {
                GivenButton.transform.DOScale(InitialScale, 0.0f).SetDelay(0.10f).SetUpdate(true).OnComplete(() =>
                {
                    switch (action)
                    {
                        case "Collect":
                            if (Singleton<AdController>.Instance.RewardedVideoAvailable == true)
                            {
                                Singleton<AdController>.Instance.RewardType = "CollectStar";
                                Singleton<AdController>.Instance.ShowRewardedVideo();
                            }
                            else
                            {
                                GameCanvasControl.Instance.Show_iOS_Native_Dialouge("No Internet", "We're having trouble connecting to the internet. Please try again later.", "Ok", false);
                            }
                            break;
                        case "Skip":
                            ExtraStarPanel.SetActive(false);
                            StarPanel.GetComponent<StarPanelActivity>().CompleteBadgeAnimation();
                            break;
                        case "Retry":
                            // OpenRestOfThePanel has already advanced CurrentLevel, so Retry steps
                            // it back one. Example: finishing level 7 saves 8, and Retry restores
                            // 7. A result of 0, after the wrap to 1, maps to TotalLevel.
                            currentLevelNumber = PlayerPrefs.GetInt("CurrentLevel") - 1;
                            if (currentLevelNumber == 0)
                                currentLevelNumber = GameManager.Instance.TotalLevel;
                            PlayerPrefs.SetInt("CurrentLevel", currentLevelNumber);
                            GameCanvasControl.Instance.ReloadLevel(false);
                            break;
                        case "Home":
                            SceneManager.LoadScene(0);
                            break;
                        case "Next":
                            // Records the level about to load, for OnSceneLoaded's comparison.
                            currentLevelNumber = PlayerPrefs.GetInt("CurrentLevel");
                            GameManager.Instance.OnNextButtonPressed();
                            break;
                        case "NoAds":
                            break;
                        case "Store":
                            // Storing this flag hides the theme button indicator that Update keeps
                            // refreshing.
                            PlayerPrefs.SetInt("LCStoreButtonPressed", 1);
                            StorePanel.SetActive(true);
                            break;
                        case "Level":
                            GameCanvasControl.Instance.OpenLevelPanel();
                            break;
                        case "Coin":
                            shopPanel.SetActive(true);
                            break;
                        case "RewardVideo":
                            if (Singleton<AdController>.Instance.RewardedVideoAvailable == true)
                            {
                                Singleton<AdController>.Instance.RewardType = "RewardedVideoButton";
                                Singleton<AdController>.Instance.ShowRewardedVideo();
                            }
                            else
                            {
                                GameCanvasControl.Instance.Show_iOS_Native_Dialouge("No Internet", "We're having trouble connecting to the internet. Please try again later.", "Ok", false);
                            }
                            break;
                        default:
                            break;
                    }
                });
            });
        });
    }



    /// <summary>
    /// Every scene load clears LevelOver. Index 0 shows the home panel; any other index shows the
    /// gameplay panel whether or not it matches currentLevelNumber.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        GameManager.Instance.LevelOver = false;

        if (scene.buildIndex == 0)
        {
            GameCanvasControl.Instance.ShowHomePanel();
        }
        else if (currentLevelNumber != scene.buildIndex)
        {
            GameCanvasControl.Instance.ShowGamePlayPanel();
        }
        else if (currentLevelNumber == scene.buildIndex)
        {
            GameCanvasControl.Instance.ShowGamePlayPanel();
        }
    }



    public void EnableGiftGivingPanel()
    {
        // The gift panel starts at the reward button's position and pops in. Once it is in, the
        // coin burst begins and the panel scales out after 1.5s.
        GiftGivingPanel.transform.position = RewardVideoButton.transform.position;
        GiftGivingPanel.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            GiftGivingPanel.transform.DOScale(0, 0.25f).SetEase(Ease.InBack).SetDelay(1.5f).OnComplete(() =>
            {

            });
            CoinShowAnimation();
        });
        GiftGivingPanel.SetActive(true);
    }



    /// <summary>
    /// Six coins burst from the gift panel to random points within 100 units on each axis. They
    /// hold there for 0.1 to 0.6s, so they arrive staggered, then fly to the coin counter. Sound
    /// and haptics play only while the panel is active, and haptics only if vibration is on.
    /// </summary>
    public void CoinShowAnimation()
    {
        if (AudioManager.Instance && this.gameObject.activeSelf)
        {
            AudioManager.Instance.playSFX("SpinWheelPrize");
            if (AudioManager.Instance.vibrationOn)
            {
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
            }
        }
        float[] offset = { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f };
        for (int i = 0; i < 6; i++)
        {
            Image newCoin = Instantiate(Coin);
            newCoin.transform.SetParent(this.transform);
            newCoin.transform.position = GiftGivingPanel.transform.position;
            Vector3 MiddlePosition = GiftGivingPanel.transform.position + new Vector3(UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(-100f, 100f), 0);
            Sequence moveCoinAnimation = DOTween.Sequence();
            moveCoinAnimation.PrependInterval(0.0f);
            moveCoinAnimation.Append(newCoin.transform.DOScale(1, 0.00f));
            moveCoinAnimation.Append(newCoin.transform.DOMove(MiddlePosition, 0.25f));
            moveCoinAnimation.Append(newCoin.transform.DOMove(MiddlePosition, offset[i]));
            moveCoinAnimation.Append(newCoin.transform.DOMove(CoinButton.transform.GetChild(0).position, 0.50f).OnComplete(() =>
            {
                if (this.gameObject.activeSelf)
                {
                    StartCoroutine(CoinButton.GetComponent<ShowCoin>().IncreaseCoinToShow(0.20f));
                }
                if (AudioManager.Instance && this.gameObject.activeSelf)
                {
                    AudioManager.Instance.playSFX("Coin");
                }
                Destroy(newCoin.gameObject);
            }));
            newCoin.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Resets this panel and the star panel, then removes the scene-load handler added in OnEnable.
    /// </summary>
    void OnDisable()
    {
        resetLevelCompletePanel();
        StarPanel.GetComponent<StarPanelActivity>().ResetStarPanel();
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
    public void OpenPopUpRateAndroid(int currentLevel)
    {
        // This is stricter than the caller's every-15-levels rule: only level 20 and every 45
        // levels after it pass (20, 65, 110...). Level 35 reaches this method but shows nothing.
        if (currentLevel == 20 || (currentLevel - 20) % 45 == 0)
        {
            // The dialog is shown while the counter is at most 4, so up to five times, and stops
            // once AndroiodReviewGiven is set. The first callback does nothing; the second sets
            // that flag; the third opens the store listing and sets it too.
            if (PlayerPrefs.GetInt("AndroiodReviewGiven") == 0 && PlayerPrefs.GetInt("AndroidReviewShown") <= 4)
            {
                PlayerPrefs.SetInt("AndroidReviewShown", PlayerPrefs.GetInt("AndroidReviewShown") + 1);
                TheNextFlow.UnityPlugins.MobileNativePopups.OpenAlertDialog("Enjoying Spill It?", "Please kindly leave a rate for us.", "Remind later", "No Thanks", "Rate", () =>
                { },
                () =>
                {
                    PlayerPrefs.SetInt("AndroiodReviewGiven", 1);
                },
                () =>
                {
                    Application.OpenURL("market://details?id=com.example.spillit");
                    PlayerPrefs.SetInt("AndroiodReviewGiven", 1);
                });
            }
        }
    }
}
