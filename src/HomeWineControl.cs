/*
 * Shows the home-screen glass with the VIP sprite, tinting it and its wine child from the palette
 * entry at the saved WineGlassColor index.
 */
using UnityEngine;

public class HomeWineControl : MonoBehaviour {

    public Sprite VIPGlassSprite;
    public Sprite NormalGlassSprite;

	void OnEnable () {
	
	}
	
	// Use this for initialization
	void Start () {
        GetComponent<SpriteRenderer>().sprite = VIPGlassSprite;
        // Child 1 is switched on and child 0 takes the wine tint, so the child order matters.
        transform.GetChild(1).gameObject.SetActive(true);

        GetComponent<SpriteRenderer>().color = ThemeManager.Instance.wineGlassColor[PlayerPrefs.GetInt("WineGlassColor")];

        transform.GetChild(0).GetComponent<SpriteRenderer>().color = ThemeManager.Instance.wineColor[PlayerPrefs.GetInt("WineGlassColor")];
    }
	
	// Update is called once per frame
	void Update () {
        // Repeats the Start setup every frame so a new selection shows at once.
        GetComponent<SpriteRenderer>().sprite = VIPGlassSprite;
        transform.GetChild(1).gameObject.SetActive(true);

        GetComponent<SpriteRenderer>().color = ThemeManager.Instance.wineGlassColor[PlayerPrefs.GetInt("WineGlassColor")];

        transform.GetChild(0).GetComponent<SpriteRenderer>().color = ThemeManager.Instance.wineColor[PlayerPrefs.GetInt("WineGlassColor")];
    }
}
