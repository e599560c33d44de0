using UnityEngine;

/// <summary>
/// Colours a glass of the level with the chosen glass colour; a boss (face) glass keeps the last
/// regular colour.
/// </summary>
public class WineGlassControl : MonoBehaviour {

    public bool BossGlass;

    // Start, not OnEnable: LevelControl sets BossGlass on a face glass after instantiating it.
    void Start () {
        UpdateWineGlass();
    }

    public void UpdateWineGlass()
    {
        if (ThemeManager.Instance)
        {
            GetComponent<SpriteRenderer>().color = ThemeManager.Instance.wineGlassColor[PlayerPrefs.GetInt(BossGlass ? "LastWineGlassColor" : "WineGlassColor")];
        }
    }
}
