/*
 * When this object's 2D trigger touches a star-tagged collider, the star is marked taken, spun
 * faster and lifted 1.5 units with an overshoot, then faded out.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase;
using Firebase.RemoteConfig;

public class StarObjectControl : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.CompareTag("Star"))
        {
            coll.GetComponent<StarControl>().taken = true;
            coll.GetComponent<MovingPlatform>().rotationSpeed = 300;
            coll.transform.DOLocalMoveY(coll.transform.localPosition.y + 1.5f, 1f).SetEase(Ease.OutBack);

            // The 0.5 s delay starts the fade halfway through the 1 s lift, and the next-level
            // check runs only after the fade ends.
            coll.GetComponent<SpriteRenderer>().DOFade(0, .5f).SetDelay(.5f).OnComplete(() =>
            {
                GameManager.Instance.checkNextLevel();
            });
        }
    }


}
