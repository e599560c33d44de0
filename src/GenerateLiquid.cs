/*
 * Spawns a small cluster of liquid particle objects under this object, with their count, size and
 * the liquid camera's blur strength chosen by device memory, and later recolors and reskins them.
 * Start calls DetectOldAndAndroidDevice first, so its NumberOfLiquid and liquidSize values replace
 * the inspector values before the spawn loop reads them. ChangeLiquidParticle reads shared state
 * from the LevelControl and ThemeManager singletons and from a saved color index.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenerateLiquid : MonoBehaviour
{
    public GameObject LiquidCircle;
    public Sprite LevelOverParticelSprite;
    public Sprite AndroidParticleSprite; 
    public int NumberOfLiquid = 13;
    public float width=0.1f;
    public float height=0.1f;
    public float liquidSize=0.15f;

    private void OnEnbale()
    {
        DetectOldAndAndroidDevice();
    }

    void Start()
    {
        
        DetectOldAndAndroidDevice();
      
        for (int i = 0; i < NumberOfLiquid; i++)
        {
            
           
            GameObject newLiquid=Instantiate(LiquidCircle);
            newLiquid.transform.parent = this.transform;
           
            newLiquid.transform.localScale = liquidSize * Vector3.one;
            // Each axis offset lies within ±0.1, so particles start packed near the parent's
            // center; z is copied from the prefab's own world z.
            float X = Random.Range(-1f, 1f) * 0.1f;
            float Y = Random.Range(-1f, 1f) * 0.1f;
            newLiquid.transform.localPosition = new Vector3(X, Y, LiquidCircle.transform.position.z);


        }
    }

    public void DetectOldAndAndroidDevice()
    {
        var liquidCamera = GameObject.FindWithTag("LiquidCamera");
      

        // systemMemorySize is in megabytes. Above 3000 MB the result is 25 particles at scale 0.2
        // with 3 blur iterations; otherwise 12 larger particles at scale 0.275 with 5 iterations.
        if(SystemInfo.systemMemorySize > 3000)
        {
            liquidCamera.GetComponent<BlurController>().iterations = 3;
            NumberOfLiquid = 25;
            liquidSize = 0.2f;
        }

        else
        {
            liquidCamera.GetComponent<BlurController>().iterations = 5;
            NumberOfLiquid = 12;
            liquidSize = 0.275f;
        }

    }

    public void ChangeLiquidParticle()
    {
        foreach (Transform child in this.transform)
        {
            // The saved index must fall within ThemeManager's wineColor array.
            if (LevelControl.Instance.FaceGlassActivated)
            {
                child.GetComponent<SpriteRenderer>().color = ThemeManager.Instance.wineColor[PlayerPrefs.GetInt("LastWineGlassColor")];
            }
            else
            {
                child.GetComponent<SpriteRenderer>().color = ThemeManager.Instance.wineColor[PlayerPrefs.GetInt("WineGlassColor")];
            }

             child.GetComponent<SpriteRenderer>().sprite = LevelOverParticelSprite;
        }


    }
}
