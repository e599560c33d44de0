/*
 * Plays a bounce sound on collision, with a volume taken from the fastest vertical speed seen
 * since the last reset, plus light haptics when vibration is on.
 */
using UnityEngine;

public class KnifeControl : MonoBehaviour {

    public float MaxVelocity;
    Rigidbody2D rb;
    public bool shouldPlaySound;

    void OnEnable () {
        rb = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        // MaxVelocity keeps the peak vertical speed since the last reset.
        if (Mathf.Abs(rb.velocity.y) > MaxVelocity) //Update the MaxVelocity if necessary
        {
            MaxVelocity = Mathf.Abs(rb.velocity.y);
            if (MaxVelocity > 12f) //Constant to avoid too much force situations
            {
                MaxVelocity = 12f;
            }
        }

        if (MaxVelocity > 1.5f)
        {
            shouldPlaySound = true;
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (AudioManager.Instance && GameManager.Instance.levelCompletePanelNotActive)
        {
            if (shouldPlaySound)
            {
                // Volume is the peak over 6, so a peak of 9 gives 1.5 and the 12 cap gives 2.
                AudioManager.Instance.playSFX("BallPlatfromSFX", MaxVelocity / 6);
                if (AudioManager.Instance.vibrationOn)
                {
                    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight); //Implementing vibration for iOS
                }
            }
            // The reset happens only when the audio and panel checks above pass.
            shouldPlaySound = false;
            MaxVelocity = 0;
        }
    }
}
