/*
 * Drives one button for a set of ten levels, refreshing its level range, star count and lock state
 * every frame from Level_json_manager. A press plays a short scale bounce, then MakeDecision runs.
 * For a coming-soon or locked set it shows a native dialog. For an open set it fills
 * GenerateSmallButtons with that set's screenshots and range and opens the small-button panel.
 * InitialScale, read on enable, is the scale each bounce returns to.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSetButtonControl : MonoBehaviour {

    public bool LevelSetLock = true;

    public Image Lock, LockLayer, ScreenShot;

    public Text levelRangeText, starCollectedText,neededStarsToUnlockText, toUnlockText,comingSoonText;

    public Image unlockStarImage, starImage;
    

    public int Index;

    int lowerLevelNumber, higherLevelNumber;

    int starCollectedInRange, starNeededToUnlock;

    int levelNeededToComplete;

    private float InitialScale;

    public bool comingSoon;

    public GameObject LevelSetButtonPanel;

    public GameObject SmallButtonGenerator;
    public GameObject SmallButtonPanel;

    public Color ComingSoonSSColor;

    public bool ImageLoaded;

	void OnEnable () {
        // Read before any press tween, so the 0.95 bounce and the restore are relative to this
        // value.
        InitialScale = transform.localScale.x;
        UpdateButton();
    }

    // Update is called once per frame
    void Update()
    {
     
        // Refreshing every frame keeps the lock state and star text in step with
        // Level_json_manager without any event wiring.
        UpdateButton();
         
    }

    public void LoadlevelSprite()
    {
        // ImageLoaded keeps the sprite from being reassigned on every per-frame refresh. Index
        // must be within LevelSS, which LevelSetPanelControl sizes to 30.
        if (LevelSetPanelControl.Instance && !ImageLoaded)
        {
            ImageLoaded = true;
            ScreenShot.sprite = LevelSetPanelControl.Instance.LevelSS[Index];
        }
    }

    public void OnLevelSetButtonPressed()
    {
        AnimateButtonPress();
    }

    public void MakeDecision()
    {

        if (comingSoon)
        {

            GameCanvasControl.Instance.Show_iOS_Native_Dialouge("Coming soon", "More levels are on the way! Stay tuned.", "Ok", false);
        }
        else if (LevelSetLock)
        {
            // The inverse of UpdateButton's unlock test, so only a set still failing that test
            // shows the dialog.
            if (levelNeededToComplete >= Level_json_manager.Instance.GetNumberOfLevelUnlocked())
            {
                GameCanvasControl.Instance.Show_iOS_Native_Dialouge("Complete Levels", "Complete previous levels to unlock more levels.", "Ok", false);
            }
        }
        else
        {


            // Sprites come from the Resources path "LevelSS/L" plus Index, e.g. "LevelSS/L2" for
            // Index 2. The range and sprites are set before GenerateButtons is called.
            SmallButtonGenerator.GetComponent<GenerateSmallButtons>().LevelSSSmall = Resources.LoadAll<Sprite>("LevelSS/L" + Index.ToString());
            SmallButtonGenerator.GetComponent<GenerateSmallButtons>().lowerLevel = lowerLevelNumber;
            SmallButtonGenerator.GetComponent<GenerateSmallButtons>().HigherLevel = higherLevelNumber;
            SmallButtonGenerator.GetComponent<GenerateSmallButtons>().GenerateButtons();

            // SetUpdate(true) runs the tween on unscaled time, so the panel still opens while
            // Time.timeScale is 0.
            transform.DOScale((InitialScale), 0.1f).SetUpdate(true).OnComplete(() =>
            {
                SmallButtonPanel.gameObject.SetActive(true);
            });


        }

    }

    public void AnimateButtonPress()
    {
        // while animating do no do anything
        if (DOTween.IsTweening(transform))
        {
            return;
        }

        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlayButtonSFX(false);
        }

        // Shrinks to 95% for 0.1s, then restores for 0.1s, so the decision comes about 0.2s after
        // the press.
        transform.DOScale((0.95f * InitialScale), 0.1f).SetUpdate(true).OnComplete(() =>
        {
            transform.DOScale((InitialScale), 0.1f).SetUpdate(true).OnComplete(() =>
            {
                MakeDecision();
            });


        });
    }

    public void UpdateButton()
    {

        if (!comingSoon)
        {
            // Each set covers ten levels: Index 0 gives 1 - 10, Index 2 gives 21 - 30.
            lowerLevelNumber = (Index * 10) + 1;
            higherLevelNumber = lowerLevelNumber + 9;
            levelRangeText.text = lowerLevelNumber.ToString() + " - " + higherLevelNumber.ToString();

            starCollectedInRange = Level_json_manager.Instance.GetNumberOfStarsRange(lowerLevelNumber, higherLevelNumber);

            // 30 is ten levels times three stars each.
            starCollectedText.text = starCollectedInRange.ToString() + "/30";

            // For Index 2 this gives 48 stars and 20 levels; levelNeededToComplete drives the
            // unlock test below.
            starNeededToUnlock = Index * 24;
            levelNeededToComplete = Index * 10;

            LoadlevelSprite();

        }
        else
        {
            // Coming-soon sets skip the range and star work and only tint the screenshot.
            ScreenShot.color = ComingSoonSSColor;
        }

        if (comingSoon)
        {

            levelRangeText.gameObject.SetActive(false);
            unlockStarImage.gameObject.SetActive(false);
            neededStarsToUnlockText.gameObject.SetActive(false);
            toUnlockText.gameObject.SetActive(false);
            starImage.gameObject.SetActive(false);
            starCollectedText.gameObject.SetActive(false);

            comingSoonText.gameObject.SetActive(true);
            starImage.gameObject.SetActive(false);


        }
        else if (levelNeededToComplete < Level_json_manager.Instance.GetNumberOfLevelUnlocked())
        {
            // Reached when more than Index * 10 levels are unlocked, e.g. Index 2 opens at 21.
            // LevelSetLock is not set back to true anywhere in this class.
            LevelSetLock = false;
            Lock.gameObject.SetActive(false);
            LockLayer.gameObject.SetActive(false);
            unlockStarImage.gameObject.SetActive(false);
            neededStarsToUnlockText.gameObject.SetActive(false);
            toUnlockText.gameObject.SetActive(false);
            starCollectedText.gameObject.SetActive(true);
            starImage.gameObject.SetActive(true);
        }
        else
        {
            // Locked sets only hide the unlock prompts and leave the lock images as they are.
            unlockStarImage.gameObject.SetActive(false);
            neededStarsToUnlockText.gameObject.SetActive(false);
            toUnlockText.gameObject.SetActive(false);
        }

    }
}
