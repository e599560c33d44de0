/*
 * Animates a popup on enable: the panel scales up to 1.05 with an overshoot, after which a star
 * particle appears at the VIP text and any open shop panel is hidden. A wine glass wobbles and a
 * wheel spins in endless loops, while the close button stays hidden for 1.5 s before popping in.
 * Disabling stops the loops by id, resets rotations and shrinks the panel and close button to
 * zero, so the next enable grows them from nothing. Both buttons share a press animation, and only
 * Close acts, by deactivating the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class VIPPopUpPanelControl : MonoBehaviour {

    /// <summary>
    /// Reassigned on every enable, so it refers to the most recently enabled popup.
    /// </summary>
    public static VIPPopUpPanelControl Instance;
    public GameObject VIPText;
    public Button VIPButton, CloseButton;
    public GameObject IAPLoadingPanel;
    public GameObject BallPanel;

    public GameObject WineGlass, Wheel;

    public GameObject StarParticle, StarParticlePositionGameObject;

    void OnEnable()
    {
        transform.DOScale(1.05f, .5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            StarParticle.gameObject.SetActive(true);
            StarParticlePositionGameObject.transform.position = VIPText.transform.position;
            if (ShopPanelControl.Instance)
            {
                ShopPanelControl.Instance.gameObject.SetActive(false);
            }
        });
        Instance = this;
        Sequence VIPTopSequence = DOTween.Sequence();
        VIPTopSequence.Append(WineGlass.transform.DORotate(new Vector3(0,0,5), 0.15f));
        VIPTopSequence.Append(WineGlass.transform.DORotate(new Vector3(0,0,-5), 0.15f));
        VIPTopSequence.Append(WineGlass.transform.DORotate(new Vector3(0,0,5), 0.15f));
        VIPTopSequence.Append(WineGlass.transform.DORotate(new Vector3(0,0,-5), 0.15f));
        VIPTopSequence.Append(WineGlass.transform.DORotate(new Vector3(0,0,0), 0.15f));
        Sequence VIPTopSequenceLoop = DOTween.Sequence();
        VIPTopSequenceLoop.PrependInterval(1.5f);     
        VIPTopSequenceLoop.Join(VIPTopSequence);                                    
        // The 0.75 s wobble is joined at the start of a 1.5 s interval, so each loop wobbles then
        // rests for 0.75 s, and the first loop starts after a 1 s delay.
        VIPTopSequenceLoop.SetLoops(-1).SetId("WINETOPANIMATION").SetDelay(1f);
        
        Sequence WheelTopSequence = DOTween.Sequence();
        WheelTopSequence.PrependInterval(1f);
        WheelTopSequence.Append(Wheel.transform.DORotate(new Vector3(0,0,360), 1.5f, RotateMode.FastBeyond360));
        WheelTopSequence.SetLoops(-1).SetId("WHEELTOPANIMATION");
        
        // Tweening to 0 over 1.5 s holds the already zero-scaled button hidden while the panel
        // appears, then the completion pops it to full size.
        CloseButton.transform.DOScale(0, 1.5f).OnComplete(() =>
        {
            CloseButton.transform.DOScale(1f, .25f).SetEase(Ease.OutBack);
        });
    }

    void Update()
    {
        foreach (Transform child in BallPanel.transform)
        {
            // Turns each ball clockwise at 50 degrees per second, independent of frame rate.
            child.transform.Rotate(0, 0, -50 * Time.deltaTime);
        }
    }
    void OnDisable()
    {
        StarParticle.gameObject.SetActive(false);
        transform.localScale = Vector3.zero;
        if (!GameManager.Instance.levelCompletePanelNotActive)
        {
        }
        DOTween.Kill("WINETOPANIMATION");
        DOTween.Kill("WHEELTOPANIMATION");
        // Zero-duration tweens snap the glass and wheel back to no rotation.
        WineGlass.transform.DORotate(new Vector3(0,0,0), 0f, RotateMode.Fast);
        Wheel.transform.DORotate(new Vector3(0,0,0), 0f, RotateMode.Fast);
        CloseButton.transform.localScale = Vector3.zero;
    }

    public void OnVIPButtonPressed()
    {
        AnimateButtonAndDecide(VIPButton, "VIP");
    }

    public void OnCloseButtonPressed()
    {
        AnimateButtonAndDecide(CloseButton, "Close");
    }
    public void AnimateButtonAndDecide(Button GivenButton, string action)
    {
        // Presses are ignored while the button is still tweening, so rapid taps don't stack
        // animations or actions.
        if (DOTween.IsTweening(GivenButton.transform)) return;
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlayButtonSFX();
        }
        float InitialScale = GivenButton.transform.localScale.x;
        // SetUpdate(true) runs on unscaled time, so the press plays even when the time scale is
        // zero; it shrinks to 90% for 0.1 s, returns in 0.1 s and waits another 0.1 s before
        // acting.
        GivenButton.transform.DOScale(0.9f * InitialScale, 0.1f).SetUpdate(true).OnComplete(() =>
        {
            GivenButton.transform.DOScale(InitialScale, 0.1f).SetUpdate(true)
            .OnComplete(() =>
            {
                GivenButton.transform.DOScale(InitialScale, 0).SetDelay(0.1f).SetUpdate(true)
                .OnComplete(() =>
                {
                    // Only Close does anything, deactivating the panel so that OnDisable resets
                    // it.
                    switch (action)
                    {
                        case "VIP":
                            {

                            }
                            break;
                        case "Close":
                            {
                                gameObject.SetActive(false);
                            }
                            break;
                        default:
                            {

                            }
                            break;
                    }


                });
            });
        });
    }
}
