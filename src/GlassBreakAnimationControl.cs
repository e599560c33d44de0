/*
 * When enabled, tints each child shard with the chosen or fallback glass color and flings it with
 * a random force and spin so the pieces scatter.
 */
using UnityEngine;

public class GlassBreakAnimationControl : MonoBehaviour {

    public bool secondCombination;
    public Color VIPGlassBreakColor;

    void OnEnable () {
	    foreach (Transform t in transform)
        {
            // In this mode the last non-VIP color in use is shown, read from LastWineGlassColor.
            if (LevelControl.Instance.FaceGlassActivated)
            {
                t.GetComponent<SpriteRenderer>().color = ThemeManager.Instance.wineGlassColor[PlayerPrefs.GetInt("LastWineGlassColor")];
            }
            else
            {
                // The final color index is the VIP glass, which uses its own break color instead
                // of a palette entry.
                if (PlayerPrefs.GetInt("WineGlassColor") == ThemeManager.Instance.numberOfWineColor - 1)
                {
                    t.GetComponent<SpriteRenderer>().color = VIPGlassBreakColor;
                }
                else
                {
                    if (ThemeManager.Instance)
                    {
                        t.GetComponent<SpriteRenderer>().color = ThemeManager.Instance.wineGlassColor[PlayerPrefs.GetInt("WineGlassColor")];
                    }
                }
            }

            float xForceRange = UnityEngine.Random.Range(40f, 50f);
            // Range(0, 2) yields 0 or 1, so the sideways push goes left or right with even odds.
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                xForceRange = -1 * xForceRange;
            }
            // secondCombination gives a lower upward push, 20 to 40 instead of 50 to 100.
            if (secondCombination)
            {
                t.GetComponent<Rigidbody2D>().AddForce(new Vector2(xForceRange, UnityEngine.Random.Range(20f, 40f)));
            }
            else
            {
                t.GetComponent<Rigidbody2D>().AddForce(new Vector2(xForceRange, UnityEngine.Random.Range(50f, 100f)));
            }
            t.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-30f, 30f));
        }
    }
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
