/*
 * Shows how a skip is paid for and runs a hint hand that points at the skip button. OnEnable
 * records the hand's starting local position once, then shows either a video icon or the stored
 * skip count. Update watches the shared retry counter. At two or more retries, the hand bobs, once
 * until GameManager.skipHandShown is cleared. Below two retries, the hand fades out. After the
 * hand has shown for three seconds and a touch has been seen, it fades out and the timer stops.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SkipButtonControl : MonoBehaviour
{
    public GameObject videoImage, SkipCurrencyImage;
    public GameObject HandImage;
    public bool handShown;
    public bool handPositionTaken;
    public Vector3 handPosition;

    private float TimerAfterHandShown;
    private bool activateTimer;
    public bool TouchDetectedAfterHandShown;
    void OnEnable()
    {     
        if(!handPositionTaken)
        {
            // The position is captured only on the first enable, so a later enable can never
            // record a mid-bob position as the hand's home.
            handPositionTaken=true;
            handPosition = HandImage.transform.localPosition;
        }
        UpdateSkipButton();
    }

    private void Update()
    {
        if (GameManager.Instance.currentLevelRetryNumber >= 2 && (!GameManager.Instance.skipHandShown))
        {
            TouchDetectedAfterHandShown = false;
            DOTween.Kill("HandAnimation");
            HandImage.transform.localPosition = handPosition;
           GameManager.Instance.skipHandShown = true;

            activateTimer = true;
           // The bob moves 10 units up and back forever in a Yoyo loop. It is tagged
           // "HandAnimation" so every hiding path can stop it with DOTween.Kill.
           HandImage.transform.DOLocalMoveY(HandImage.transform.localPosition.y + 10, 0.5f).SetLoops(-1, LoopType.Yoyo).SetId("HandAnimation").SetDelay(0.25f);
            HandImage.transform.DOScale(Vector3.one, 0.25f).OnComplete(
            () =>
            {
                HandImage.SetActive(true);
            });
        }
        if(GameManager.Instance.currentLevelRetryNumber < 2)
        {
            DOTween.Kill("HandAnimation");
            TouchDetectedAfterHandShown = false;
            // The hand is faded out, reset to its home spot and hidden. Its alpha is then
            // restored, so it appears opaque the next time it is shown.
            HandImage.GetComponent<Image>().DOFade(0,0.25f).OnComplete(
            ()=>{
                HandImage.transform.localPosition= handPosition;
                HandImage.gameObject.SetActive(false);
                HandImage.GetComponent<Image>().DOFade(1,0);
         });
        }
        if(activateTimer)
        {
            TimerAfterHandShown += Time.deltaTime;

        }
        // A touch made before the three seconds pass is still remembered, so the hand hides as
        // soon as the time is up.
        if(GameCanvasControl.Instance.TouchDetected && !TouchDetectedAfterHandShown)
        {
            TouchDetectedAfterHandShown=true;
        }
        if(TouchDetectedAfterHandShown && TimerAfterHandShown>=3)
        {
           
                activateTimer = false;
                TimerAfterHandShown = 0;
                DOTween.Kill("HandAnimation");
                HandImage.GetComponent<Image>().DOFade(0,0.25f).OnComplete(
                ()=>{
                    HandImage.transform.localPosition= handPosition;
                    HandImage.gameObject.SetActive(false);
                    HandImage.GetComponent<Image>().DOFade(1,0);
                });


           
        }
    }
    public void UpdateSkipButton()
    {
        // A nonzero Skip count means skips are held, so the count replaces the video icon; a
        // missing key reads as 0 and shows the video icon.
        if (PlayerPrefs.GetInt("Skip") == 0)
        {
            videoImage.SetActive(true);
            SkipCurrencyImage.SetActive(false);

        }
        else
        {
            videoImage.SetActive(false);
            SkipCurrencyImage.transform.GetChild(0).GetComponent<Text>().text = "" + PlayerPrefs.GetInt("Skip");
            SkipCurrencyImage.SetActive(true);
        }
    }
    
}
