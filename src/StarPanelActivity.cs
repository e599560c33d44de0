/*
 * Plays the level-end star reveal. DisplayStar pops the earned stars one after another with
 * particles, sound and haptics, then passes the count to LevelCompletePanelControl, or resets the
 * panel if the level is no longer over. GiveRestOfTheStars animates the stars not yet shown and
 * reports three. CompleteBadgeAnimation stamps the badge, adds confetti when the level is over,
 * and opens the rest of the panel. ResetStarPanel shrinks the panel and returns the stars and
 * badge to the enlarged, transparent state that the reveal tweens from.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StarPanelActivity : MonoBehaviour
{

    public Image CompleteBadge;
    public Image[] stars = new Image[3];
    public Color starCompleteColor, StarUncommpleteColor;
    public GameObject StarParticle;
    public GameObject ConfettiParticle;
    public GameObject LevelCompletePanel;

    public void DisplayStar(int numberOfStar)
    {
      
        if(LevelControl.Instance)
        {
            // Shows LevelControl's first child during the reveal; ResetStarPanel hides it again.
            LevelControl.Instance.transform.GetChild(0).gameObject.SetActive(true);
        }


        // The bitwise OR adds layer 8 (mask value 256) to what the main camera renders and keeps
        // every other layer.
        Camera.main.cullingMask = Camera.main.cullingMask | (1 << 8);

        GameObject LiquidCamera = GameObject.FindGameObjectWithTag("LiquidCamera");
        // Needs an object tagged LiquidCamera in the scene; otherwise this line throws.
        LiquidCamera.transform.position = new Vector3(0, 0, 5);

        GameObject[] allExistLiquidGenerators = GameObject.FindGameObjectsWithTag("LiquidGenerator");

        foreach (GameObject eachLiquidGenerator in allExistLiquidGenerators)
        {
            // Each object tagged LiquidGenerator must carry a GenerateLiquid component.
            eachLiquidGenerator.GetComponent<GenerateLiquid>().ChangeLiquidParticle();
        }
       

        float extraDuration = 0.3f;
        // Star i starts at i * 0.3s and scales for 0.25s. For 3 stars the last ends at 0.85s and
        // the callback waits 2 * 0.3 + 0.4 = 1.0s. For 1 star it waits 0.4s.
        float totalTime = (numberOfStar - 1) * extraDuration + 0.4f;



        for (int i=0;i< numberOfStar; i++)
        {

                GameObject starParticleNew = Instantiate(StarParticle);
                
                // Treats the star's position as screen coordinates and keeps the particle prefab's
                // own z.
                Vector3 starWorldPosition = Camera.main.ScreenToWorldPoint(stars[i].transform.position);
                starParticleNew.transform.position = new Vector3(starWorldPosition.x,starWorldPosition.y, starParticleNew.transform.position.z);

                // The particle appears only once this star has finished scaling down.
                stars[i].transform.DOScale(0.8f, 0.25f).SetDelay(i*extraDuration).SetEase(Ease.Linear).OnComplete( () => {
                    starParticleNew.gameObject.SetActive(true);
                } );

                // A zero-length fade with a delay makes the star opaque at its turn. The LevelOver
                // check keeps sound and haptics from playing if the level was reset meanwhile.
                stars[i].DOFade(1, 0).SetDelay(i*extraDuration).OnComplete (
                                    () => { 
                                        if (AudioManager.Instance && GameManager.Instance.LevelOver)
                                        {
                                            AudioManager.Instance.playSFX("starSFX", 1f);
                                            if(AudioManager.Instance.vibrationOn)
                                            {
                                                    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);    
                                            }
                                        }
                                    } 
                                    );

                stars[i].gameObject.SetActive(true);
        }
        
       
        // Used as a timer: the decision runs after totalTime, once every star tween has ended.
        transform.DOScale(Vector3.one, totalTime).OnComplete(() => { 

            if(GameManager.Instance.LevelOver)
            {
                LevelCompletePanel.GetComponent<LevelCompletePanelControl>().DecideBasedOnStarCount(numberOfStar);
            }
            else
            {
                // If the level is no longer over by then, the panel is cleared instead of
                // reporting stars.
                ResetStarPanel();
            }

           
        }

        );
    }

    public void GiveRestOfTheStars(int numberOfStar)
    {
        float extraDuration = 0.3f;
        // The last star (index 2) waits 2 * 0.3 = 0.6s and scales until 0.85s, so the callback
        // waits (3 - 1) * 0.3 + 0.4 = 1.0s whatever was earned.
        float totalTime = (3 - 1) * extraDuration + 0.4f;

        // Starts after the earned stars, e.g. 1 earned animates indices 1 and 2. Delays still use
        // the index, so index 1 waits 0.3s.
        for (int i = numberOfStar; i < 3; i++)
        {

            GameObject starParticleNew = Instantiate(StarParticle);

            Vector3 starWorldPosition = Camera.main.ScreenToWorldPoint(stars[i].transform.position);
            starParticleNew.transform.position = new Vector3(starWorldPosition.x, starWorldPosition.y, starParticleNew.transform.position.z);

            stars[i].transform.DOScale(0.8f, 0.25f).SetDelay(i * extraDuration).SetEase(Ease.Linear).OnComplete(() => {
                starParticleNew.gameObject.SetActive(true);
            });

            stars[i].DOFade(1, 0).SetDelay(i * extraDuration).OnComplete(
                                 () => {
                                     if (AudioManager.Instance && GameManager.Instance.LevelOver)
                                     {
                                         AudioManager.Instance.playSFX("starSFX", 1f);
                                         if (AudioManager.Instance.vibrationOn)
                                         {
                                             iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
                                         }
                                     }
                                 }
                                );

            stars[i].gameObject.SetActive(true);
        }

        transform.DOScale(Vector3.one, totalTime).OnComplete(() => {
          
                // Always reports three, since every star is shown by now.
                LevelCompletePanel.GetComponent<LevelCompletePanelControl>().DecideBasedOnStarCount(3);
        
        }

        );
    }

    public void CompleteBadgeAnimation()
    {
        // The badge starts at scale 2 from ResetStarPanel, so this InBack ease stamps it down to
        // 0.9.
        CompleteBadge.transform.DOScale(0.9f, 0.25f).SetEase(Ease.InBack).OnComplete(() => {

            

            if (AudioManager.Instance)
            {
                AudioManager.Instance.playSFX("BadgeSFX", 1f);
                if (AudioManager.Instance.vibrationOn)
                {
                    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
                }
            }

            if (GameManager.Instance.LevelOver)
            {


                if (AudioManager.Instance)
                {
                    AudioManager.Instance.playSFX("ConfettiSFX", 1f);
                }

                GameObject ConfettiParticleNew = Instantiate(ConfettiParticle);
                Vector3 worldPoint = Camera.main.ScreenToWorldPoint(CompleteBadge.transform.position);
                // Confetti appears 0.5 world units above the badge and keeps its prefab z.
                ConfettiParticleNew.transform.position = new Vector3(worldPoint.x, worldPoint.y + 0.5f, ConfettiParticleNew.transform.position.z);
                ConfettiParticleNew.SetActive(true);

                
            }

            

            // Runs whether or not the level is still over.
            LevelCompletePanel.GetComponent<LevelCompletePanelControl>().OpenRestOfThePanel();
        });
        // The badge and its child Text fade in alongside the stamp; child 0 must have a Text.
        CompleteBadge.DOFade(1, 0.25f);
        CompleteBadge.transform.GetChild(0).GetComponent<Text>().DOFade(1, 0.25f);
        CompleteBadge.gameObject.SetActive(true);
    }
        
    public void ResetStarPanel()
    {
        if (LevelControl.Instance)
        {
            LevelControl.Instance.transform.GetChild(0).gameObject.SetActive(false);
        }

        // Unscaled time lets the reset finish even while Time.timeScale is 0.
        transform.DOScale(0f, 0.25f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() =>
        {
            for (int i = 0; i < stars.Length; i++)
            {
                // Restores the start state: stars at 1.5 and transparent, so the reveal's 0.8
                // scale reads as a pop-in.
                stars[i].transform.DOScale(1.5f,0).SetUpdate(true);
                stars[i].DOFade(0,0).SetUpdate(true);
            }

            CompleteBadge.transform.DOScale(2f, 0).SetUpdate(true);
            CompleteBadge.DOFade(0, 0).SetUpdate(true);
            CompleteBadge.transform.GetChild(0).GetComponent<Text>().DOFade(0, 0).SetUpdate(true);
            // Deactivated first, then scale restored to one, so the next showing starts at full
            // size.
            gameObject.SetActive(false);
            transform.localScale = Vector3.one;
        });
    }

}
