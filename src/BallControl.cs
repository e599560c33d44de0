/*
 * Controls one droppable ball. While the pointer is held, the ball slides horizontally with the
 * drag, clamped to the screen edges. On release the body stops being kinematic, so physics takes
 * over; the level's drop count goes up and, if balls remain, the game manager is asked to spawn
 * the next one half a second later. Each physics step spins the ball by its horizontal speed and
 * tracks its peak fall speed, which gates and scales impact sounds. Grounded spreads by contact
 * from the ground through other balls and movable objects, and touching a star collects it.
 */
using UnityEngine;
using DG.Tweening;

public class BallControl : MonoBehaviour
{

    public Rigidbody2D rb;
    public bool ballDropped;

    private float recordedPosition;
    private bool dragStarted;
    public bool doNotGrabStar;

    public bool Grounded;

    private bool SpriteSet;

    private float currentRotation;


    public float MaxVelocity;

    public bool shouldPlaySound;

    void Awake()
    {
    }

    void OnEnable()
    {
        rb = GetComponent<Rigidbody2D>();
        if (GameManager.Instance)
        {
            GameManager.Instance.permitDrop = true;
        }

        // Seeds the accumulated spin from the body's current angle, so FixedUpdate continues from
        // it instead of snapping to zero.
        currentRotation = rb.rotation;
    }
    void Start()
    {
        doNotGrabStar = LevelControl.Instance.ballDoNotGrabStar;
        // The sprite index is the number of balls dropped before this one. If the theme sprite is
        // not available yet, Update keeps retrying until SpriteSet is true.
        if (ThemeManager.Instance && ThemeManager.Instance.BallSprite[LevelControl.Instance.ballDropped] != null)
        {
            GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.BallSprite[LevelControl.Instance.ballDropped];
            SpriteSet = true;
        }
        transform.DOScale(LevelControl.Instance.ballSize * Vector3.one, 0.25f).SetEase(Ease.OutBack);
    }
    void Update()
    {
        if (!SpriteSet && ThemeManager.Instance && ThemeManager.Instance.BallSprite[LevelControl.Instance.ballDropped] != null)
        {
            GetComponent<SpriteRenderer>().sprite = ThemeManager.Instance.BallSprite[LevelControl.Instance.ballDropped];
            SpriteSet = true;
        }

        // Release only drops the ball after a drag has started and while dropping is permitted.
        // Setting ballDropped first stops the drop from ever running twice.
        if (Input.GetMouseButtonUp(0) && !ballDropped && GameManager.Instance.permitDrop && dragStarted)
        {
            ballDropped = true;
            DropTheBall();
        }


        if (Input.GetMouseButton(0) && !dragStarted && GameCanvasControl.Instance.TouchDetected)
        {
            dragStarted = true;
            recordedPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
        }

        if (Input.GetMouseButton(0) && !ballDropped && GameManager.Instance.permitDrop && dragStarted && GameCanvasControl.Instance.TouchDetected)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            float currentPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            float diff = recordedPosition - currentPosition;

            // The pointer's movement is amplified by 1.5: a pointer moving 0.2 right gives diff
            // -0.2, so the ball moves 0.3 right.
            float newPosition = transform.position.x - 1.5f * diff;

            // The clamp bounds mirror the right screen edge around world x = 0, inset by 0.225.
            Vector3 topRightCorner = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) - new Vector3(0.225f, 0.1f, 0f);

            if (newPosition > topRightCorner.x)
            {
                newPosition = topRightCorner.x;
            }

            if (newPosition < -topRightCorner.x)
            {
                newPosition = -topRightCorner.x;
            }

            transform.position = new Vector3(newPosition, transform.position.y, 0f);
            // Storing this frame's pointer x means the next frame applies only the new movement.
            recordedPosition = currentPosition;
        }
    }

    void FixedUpdate()
    {
        // The angle drops 5 degrees per step for each unit of x velocity, so rolling right turns
        // the ball clockwise.
        currentRotation -= 5 * rb.velocity.x;
        rb.MoveRotation(currentRotation);


        //Velocity loudness
        if (Mathf.Abs(rb.velocity.y) > MaxVelocity)
        {
            // MaxVelocity holds the peak vertical speed since the last handled collision. It is
            // capped at 12, so the volume MaxVelocity / 6 never exceeds 2, and sound is enabled
            // once the peak passes 1.5.
            MaxVelocity = Mathf.Abs(rb.velocity.y);
            if (MaxVelocity > 12f)
            {
                MaxVelocity = 12f;
            }
        }

        if (MaxVelocity > 1.5f)
        {
            shouldPlaySound = true;
        }
    }

    public void DropTheBall()
    {
        // Blocks further drops; the next ball's OnEnable sets permitDrop back to true.
        GameManager.Instance.permitDrop = false;
        transform.GetChild(0).gameObject.SetActive(false);
        rb.isKinematic = false;
        LevelControl.Instance.ballDropped++;
        // Example: with numberOfBall 3, the third drop makes ballDropped 3, so no further ball is
        // launched.
        if (LevelControl.Instance.numberOfBall > LevelControl.Instance.ballDropped)
        {
            Invoke(nameof(LaunchAnotherBall), 0.5f);
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (AudioManager.Instance && GameManager.Instance.levelCompletePanelNotActive)
        {
            if (coll.gameObject.CompareTag("Ball") && shouldPlaySound)
            {
                AudioManager.Instance.playSFX("BallBallSFX", 1f);
                if (AudioManager.Instance.vibrationOn)
                {
                    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
                }
            }
            else if (coll.gameObject.CompareTag("MoveObject") && shouldPlaySound)
            {
                if (coll.gameObject.GetComponent<MoveableObjectControl>().Ball)
                {
                    AudioManager.Instance.playSFX("BallBallSFX", 1f);
                }
                else
                {
                    AudioManager.Instance.playSFX("BallPlatfromSFX", MaxVelocity / 6f);
                }
                if (AudioManager.Instance.vibrationOn)
                {
                    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
                }
            }
            else if (coll.gameObject.CompareTag("Ballon") || coll.gameObject.CompareTag("Spring"))
            {

            }
            else
            {
                if (shouldPlaySound)
                {
                    AudioManager.Instance.playSFX("BallPlatfromSFX", MaxVelocity / 6f);
                    if (AudioManager.Instance.vibrationOn)
                    {
                        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
                    }
                }
            }

            // The peak and the sound flag reset only when the audio branch runs, so without an
            // AudioManager the peak carries over to later collisions.
            shouldPlaySound = false;
            MaxVelocity = 0f;
        }


        if (coll.gameObject.CompareTag("Ground"))
        {
            // Grounded is only ever set to true here; nothing in this class clears it.
            Grounded = true;
        }

        if (coll.gameObject.CompareTag("Ball"))
        {
            if (coll.gameObject.GetComponent<BallControl>().Grounded)
            {
                Grounded = true;
            }
        }

        if (coll.gameObject.CompareTag("MoveObject"))
        {
            if (coll.gameObject.GetComponent<MoveableObjectControl>().Grounded)
            {
                Grounded = true;
            }
        }

    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.CompareTag("Star") && !doNotGrabStar)
        {
            // Collecting a star marks it taken, spins it faster, raises it 1.5 units over one
            // second and fades it out during the second half.
            coll.GetComponent<StarControl>().taken = true;
            coll.GetComponent<MovingPlatform>().rotationSpeed = 300f;
            coll.transform.DOLocalMoveY(coll.transform.localPosition.y + 1.5f, 1f).SetEase(Ease.OutBack);
            coll.GetComponent<SpriteRenderer>().DOFade(0f, .5f).SetDelay(.5f);
        }
    }

    public void LaunchAnotherBall()
    {
        if (GameManager.Instance)
        {
            GameManager.Instance.GenerateBall();
        }
    }
}
