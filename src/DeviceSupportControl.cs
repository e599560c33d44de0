/*
 * Detects tall screens and, on those devices, moves and shrinks a fixed set of UI panels. Awake
 * sets up a persistent single Instance, flags LongDevice when height is more than 1.9 times width,
 * and records image-effect support from SystemInfo. OnEnable then applies the layout changes only
 * when LongDevice is set, and it relies on Awake having run first, which Unity does for the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;


public class DeviceSupportControl : MonoBehaviour
{
    public static DeviceSupportControl Instance;

    public bool LongDevice;
    /// <summary>
    /// OnEnable reads a RectTransform from every slot, so each of the eight entries must hold an
    /// object that has one; each is moved to anchored y -120.
    /// </summary>
    public GameObject[] ToPanels = new GameObject[8];
    public GameObject remainingBallPanel;
    public GameObject SkipButton;
    public GameObject ShopPanel;
    public GameObject FortuneWheelPanel;
    public GameObject VIPBadge;
    public GameObject scratchPanel;
    public GameObject VIPTopPanel;
    public GameObject VIPTopItemPanel;
    public GameObject VIPOtherItemPanel;
    public GameObject VIPTS;
    public GameObject GDPRAlertBox;
    public bool SupportRenderTexture;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            if (Instance != this)
            {
                Destroy(gameObject);
            }
        }
        DontDestroyOnLoad(gameObject);

        // Cast to float so the division keeps its fraction: 1080x2340 gives about 2.17 and counts
        // as long, while 1080x1920 gives about 1.78 and does not.
        if (((float)Screen.height / Screen.width) > 1.9f)
        {
            LongDevice = true;
        }
        SupportRenderTexture = SystemInfo.supportsImageEffects;
    }

    private void OnEnable()
    {

        if (LongDevice)
        {
            RectTransform rec;

            foreach (GameObject panel in ToPanels)
            {

                rec = panel.GetComponent<RectTransform>();
                rec.anchoredPosition = new Vector3(0, -120);
            }

            // The remaining-ball panel loses its grid spacing and shrinks to 90%, and it and the
            // skip button sit mirrored at anchored x 220 and -220.
            remainingBallPanel.GetComponent<GridLayoutGroup>().spacing = new Vector2(0, 0);
            remainingBallPanel.transform.localScale = 0.9f * Vector3.one;

            remainingBallPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(220, 0);
            SkipButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-220, 0);

            ShopPanel.transform.localScale = 0.9f * Vector3.one;
            FortuneWheelPanel.transform.localScale = 0.8f * Vector3.one;

            VIPBadge.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -120);

            scratchPanel.transform.localScale = 0.8f * Vector3.one;


            VIPTopPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -380);
            VIPTopItemPanel.transform.localScale = 0.9f*Vector3.one;
            VIPOtherItemPanel.transform.localScale = 0.9f*Vector3.one;
            VIPTS.transform.localScale = 0.85f * Vector3.one;

            GDPRAlertBox.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -75);
        }
    }







}
