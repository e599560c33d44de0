/*
 * Shows a looping reward button for one of three kinds chosen by type: 0 a free prize wheel, 1 a
 * 150-coin bonus, any other value a scratch card. OnEnable sets the visuals and starts a looping
 * DOTween sequence whose id is the object's name. OnDisable kills that sequence by the same id and
 * resets rotation, scale and panels. ChooseAndShowOption opens the matching reward or credits the
 * coins, then deactivates this object, which triggers that reset.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RewardedVideoControl : MonoBehaviour {

    public static RewardedVideoControl Instance;

    public GameObject FortuneWheelPanel, ScratchCardPanel, SpinAndCoinPanel,ScratchCard;
    public Text prizeText;

    public Sprite[] TypeSprite = new Sprite[3];
    public Color[] SpinPanelColor = new Color[3];
    public int type;
    public Color[] scratchCardColor = new Color[4];

    public GameObject levelCompletePanel;
    public GameObject wheelToRotate;

    private void OnEnable()
    {

        // Set on every enable, so the most recently enabled copy is the one reached through
        // Instance.
        Instance = this;

        if (type == 0 || type == 1)
        {
            // Only types 0 and 1 reach here, so SpinPanelColor needs at least two entries.
            SpinAndCoinPanel.GetComponent<Image>().color = SpinPanelColor[type];
            if (type == 0)
            {
                prizeText.text = "FREE \nPRIZE";
                
                // Depends on child order: child 0 is shown for the prize variant, child 1 for the
                // coin variant.
                SpinAndCoinPanel.transform.GetChild(0).gameObject.SetActive(true);
                SpinAndCoinPanel.transform.GetChild(1).gameObject.SetActive(false);
            }
            if (type == 1)
            {
                prizeText.text = "+150 \nCOINS";

                SpinAndCoinPanel.transform.GetChild(0).gameObject.SetActive(false);
                SpinAndCoinPanel.transform.GetChild(1).gameObject.SetActive(true);
            }
            SpinAndCoinPanel.SetActive(true);
            ScratchCard.SetActive(false);
        }
        else
        {
            // Random.Range with ints excludes the upper bound, so any of the scratchCardColor
            // entries can be picked.
            ScratchCard.transform.GetChild(0).GetComponent<Image>().color = scratchCardColor[Random.Range(0,scratchCardColor.Length)];
            SpinAndCoinPanel.SetActive(false);
            ScratchCard.SetActive(true);
        }

        SetAnimation(type);
        
    }

    public void SetAnimation(int AnimationType)
    {
        Sequence shakeSquence = DOTween.Sequence();

        shakeSquence.Append(transform.DORotate(new Vector3(0f, 0f, 5f), 0.15f));
        shakeSquence.Append(transform.DORotate(new Vector3(0f, 0f, -5f), 0.15f));
        shakeSquence.Append(transform.DORotate(new Vector3(0f, 0f, 5f), 0.15f));
        shakeSquence.Append(transform.DORotate(new Vector3(0f, 0f, -5f), 0.15f));
        shakeSquence.Append(transform.DORotate(new Vector3(0f, 0f, 0f), 0.15f));

        Sequence wheelSequence = DOTween.Sequence();
        // 720 degrees with FastBeyond360 gives two full turns in 1s instead of being reduced to
        // the shortest rotation.
        wheelSequence.Append(wheelToRotate.transform.DORotate(new Vector3(0f, 0f, 720f), 1f,RotateMode.FastBeyond360));


        Sequence sequence = DOTween.Sequence();
        // Each loop starts with a 1.5s pause. Type 0 joins the wheel spin and then appends the
        // shake; other types get only the shake.
        sequence.PrependInterval(1.5f);

        if (AnimationType == 0)
        {
            sequence.Join(wheelSequence);
            sequence.Append(shakeSquence);
        }
        else
        {
            sequence.Join(shakeSquence);
        }

        // Loops forever until killed. The id is the object's name, so DOTween.Kill in OnDisable
        // stops it, along with any tweens sharing that name.
        sequence.SetDelay(1f).SetId(this.gameObject.name).SetLoops(-1, LoopType.Restart);
        
    }

    private void OnDisable()
    {
        DOTween.Kill(this.gameObject.name);
        // A zero-duration DORotate snaps the wheel straight back to zero.
        wheelToRotate.transform.DORotate(Vector3.zero, 0);
        SpinAndCoinPanel.SetActive(false);
        ScratchCard.SetActive(false);
        // Leaves the object at zero scale and unrotated after any partial shake.
        transform.localScale = Vector3.zero;
        transform.DORotate(Vector3.zero, 0);
    }

    private void update()
    {
       
    }

    public void ChooseAndShowOption()
    {
      
        if (type == 0)
        {
            FortuneWheelPanel.SetActive(true);
        }
        else if (type == 1)
        {
            // A missing "Coin" key reads as 0, so the first bonus stores 150.
            PlayerPrefs.SetInt("Coin",PlayerPrefs.GetInt("Coin") + 150);
            levelCompletePanel.GetComponent<LevelCompletePanelControl>().EnableGiftGivingPanel();
        }
        else
        {
            ScratchCardPanel.SetActive(true);
        }

        // Deactivating runs OnDisable, which kills the loop and resets the visuals.
        this.gameObject.SetActive(false);


    }


}
