/*
 * Persistent singleton that holds the sprites, colors and prices for themes, ball sets and wine
 * colors, and applies the saved choices in PlayerPrefs to the spawned background, the floor and UI
 * images. Awake keeps the first instance across scene loads and marks item 0 of each category as
 * owned. Each frame, Update recomputes whether any unowned item is affordable from the stored
 * "Coin" total and copies the sprites for the saved "Theme" index onto the background, the floor
 * and the UI. The floor is created only after the game canvas leaves its start scene, and it is
 * hidden again whenever startScene becomes true.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeManager : MonoBehaviour
{

    public static ThemeManager Instance;
    public GameObject backGround;
    public GameObject floor;
    public bool floorSpawned= false;
    public bool backGroundSpawned = false;
    GameObject NewBackGround;
    GameObject NewFloor;
    public Material WineMaterial;
    public Image[] UIBGImages; 
    public bool BallCanBeBought;
    public bool WineCanBeBought;
    public bool ThemeCanBeBought;
    

    void Awake()
    {
        if (Instance == null)
        {
           Instance = this;
        }

        else if (Instance != this)
        {
            Destroy(this.gameObject);
        }

        DontDestroyOnLoad(this.gameObject);
           
        // A value of 1 marks an item as owned; CheckForUnlockItems treats 0 as unowned. Setting
        // index 0 here makes the zero-priced first item owned from the start.
        PlayerPrefs.SetInt("BallSetNumber0", 1);
        PlayerPrefs.SetInt("WineGlassColor0", 1);
        PlayerPrefs.SetInt("Theme0" , 1);
       
    }

   


    private void OnEnable()
    {
        GameObject[] WineGlass = GameObject.FindGameObjectsWithTag("WineGlass");
        foreach (GameObject g in WineGlass)
        {
                // The saved index selects matching entries in wineGlassColor and wineColor, which
                // hold 12 colors by default, so the index must stay between 0 and 11.
                g.GetComponent<SpriteRenderer>().color = Instance.wineGlassColor[PlayerPrefs.GetInt("WineGlassColor")];
        }

        WineMaterial.color = wineColor[PlayerPrefs.GetInt("WineGlassColor")];
        WineMaterial.SetColor("_StrokeColor", wineColor[PlayerPrefs.GetInt("WineGlassColor")]);
    }

    // Use this for initialization
    void Start()
    {
        Update_BG_and_Floor();
        LoadBallSprites();


    }

    // Update is called once per frame
    void Update()
    {
        CheckForUnlockItems();
        Update_BG_and_Floor();
    }


    public void LoadBallSprites()
    {
        int SetNumber = PlayerPrefs.GetInt("BallSetNumber");
        for (int i = 0; i < 5; i++)
        {
            // The set number and sprite index are joined with no separator; for example, set 3
            // with i = 2 loads "Balls/32".
            BallSprite[i] = Resources.Load<Sprite>("Balls/" + SetNumber.ToString() + i.ToString());


        }

    }

    public void reshuffleBallSprite()
    {
        // Fisher–Yates shuffle: each slot swaps with a random slot from i to the end, because the
        // integer Random.Range excludes its upper bound.
        for (int i = 0; i < BallSprite.Length; i++)
        {
            Sprite temp = BallSprite[i];
            int randomIndex = Random.Range(i, BallSprite.Length);
            BallSprite[i] = BallSprite[randomIndex];
            BallSprite[randomIndex] = temp;
        }
    }

    public void CheckForUnlockItems()
    {
        int playersGold = PlayerPrefs.GetInt("Coin");
        // The flag becomes true at the first item that has a nonzero price, is unowned and is
        // affordable, and the loop then stops. Otherwise each iteration leaves it false; an empty
        // price array leaves it unchanged.
        for (int i = 0; i < BallPrice.Length; i++)
        {
            if (playersGold >= BallPrice[i] && PlayerPrefs.GetInt("BallSetNumber" + i.ToString()) == 0 && BallPrice[i] != 0)
            {
                BallCanBeBought = true;
                break;

            }

            else
                BallCanBeBought = false;
        }

        for (int i = 0; i < WineColorPrice.Length; i++)
        {
            if (playersGold >= WineColorPrice[i] && PlayerPrefs.GetInt("WineGlassColor" + i.ToString()) == 0 && WineColorPrice[i] != 0)
            {
                WineCanBeBought = true;
                break;
            }

            else
                WineCanBeBought = false;


        }

        for (int i = 0; i < ThemePrice.Length; i++)
        {
            if (playersGold >= ThemePrice[i] && PlayerPrefs.GetInt("Theme" + i.ToString()) == 0 && ThemePrice[i] != 0)
            {
                ThemeCanBeBought = true;
                break;
            }

            else
                ThemeCanBeBought = false;


        }
    }
    public Sprite[] BackGroundSprite = new Sprite[6];
    public Sprite[] FloorSprite = new Sprite[6];
    public Sprite[] BallSprite= new Sprite[5];
    public Color[] wineGlassColor = new Color[12];
    public Color[] wineColor = new Color[12];

    public int numberOfBallSet = 13;
    /// <summary>
    /// By default every ball price is 0, and a zero-priced item never counts as buyable.
    /// </summary>
    public int[] BallPrice = new int[13]; 
    public int numberOfWineColor = 12;
    public int[] WineColorPrice =
        {0,
        1000,1000,1000,1000,1000,1000,
        1000,1000,1000,1000,1000, };
    


    public int NumberOfTheme = 6;
    public int[] ThemePrice = {0,
        2500,2500,2500,2500,2500};
    public void Update_BG_and_Floor()
    {
        // The spawned flags make each object get instantiated only once; later calls change only
        // its sprite and visibility.
        if(!backGroundSpawned)
        {

            
            backGroundSpawned = true;
            NewBackGround = Instantiate(backGround);
            NewBackGround.GetComponent<SpriteRenderer>().sprite = BackGroundSprite[PlayerPrefs.GetInt("Theme")];
            NewBackGround.transform.SetParent(this.transform);
            NewBackGround.transform.localScale = 0.55f * Vector3.one;
            NewBackGround.SetActive(true);

        }


        if (!GameCanvasControl.Instance.startScene &&!floorSpawned)
        {

            floorSpawned = true;
            NewFloor = Instantiate(floor);
            NewFloor.GetComponent<SpriteRenderer>().sprite = FloorSprite[PlayerPrefs.GetInt("Theme")];
            NewFloor.transform.SetParent(this.transform);
            NewFloor.transform.localScale = new Vector3(0.6f, 0.6f, 0);
            NewFloor.SetActive(true);
        }
        

        if ((GameCanvasControl.Instance.startScene && floorSpawned ))
            {
            NewFloor.SetActive(false);
            }

        else if (!GameCanvasControl.Instance.startScene && floorSpawned)
            {
            NewFloor.SetActive(true);
            }

       




        if (backGroundSpawned)
            
            NewBackGround.GetComponent<SpriteRenderer>().sprite = BackGroundSprite[PlayerPrefs.GetInt("Theme")];

        if (floorSpawned)

            NewFloor.GetComponent<SpriteRenderer>().sprite = FloorSprite[PlayerPrefs.GetInt("Theme")];

        // The UI background images reuse the theme's background sprite.
        for (int i = 0; i < UIBGImages.Length; i++)
        {
            UIBGImages[i].sprite = BackGroundSprite[PlayerPrefs.GetInt("Theme")];
        }
        


    }

}
