/*
 * Moves a 2D body along one axis after something tagged Ball touches it, and swaps the ball's
 * physics material while they touch. OnCollisionEnter2D sets move, then FixedUpdate drives the
 * Rigidbody2D velocity until the position reaches destination, after which moveFinished stops both
 * the motion and the entry trigger. Vertical is read only by the collision handlers, where it
 * turns off the material swaps; the axis of motion is chosen by Horizontal.
 */
using UnityEngine;

public class CollisionMoveObjectControl : MonoBehaviour
{
    public bool Vertical;
    public bool Horizontal;
    /// <summary>
    /// Target world coordinate on the moving axis, and its sign picks the stop test: 3 stops once
    /// position is 3 or more, and -2 stops once it is -2 or less.
    /// </summary>
    public float destination;
    public bool move;
    public bool moveFinished;
    Rigidbody2D rb;

    public PhysicsMaterial2D frictionMaterial;
    public PhysicsMaterial2D BallMaterial;
    /// <summary>
    /// Used as the velocity along the axis, and set to 0 for good when the target is reached, so
    /// the body stays stopped.
    /// </summary>
    public float speed = 0.8f;
    // Start is called before the first frame update
    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    private void Update()
    {


    }

    private void FixedUpdate()
    {
        if (move && !moveFinished)
        {
            if (Horizontal)
            {
                // With destination 0 the >= branch applies, so movement stops as soon as the
                // coordinate is 0 or more.
                if (destination >= 0 && transform.position.x >= destination)
                {
                    speed = 0;
                    moveFinished = true;
                } 
                else if (destination < 0 && transform.position.x <= destination)
                {
                    speed = 0;
                    moveFinished = true;
                }
                // Velocity is written on every physics step while moving, including the step that
                // reached the target, when speed is already 0.
                rb.velocity = new Vector2(speed, 0);
            }
            else
            {
                if (destination >= 0 && transform.position.y >= destination)
                {
                    speed = 0;
                    moveFinished = true;
                }
                else if (destination < 0 && transform.position.y <= destination)
                {
                    speed = 0;
                    moveFinished = true;
                }
                rb.velocity = new Vector2(0, speed);
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Ball") && !moveFinished)
        {
            move = true;
            if (!Vertical)
            {
                // Only applied when Vertical is off; OnCollisionExit2D and OnCollisionStay2D put
                // BallMaterial back.
                coll.gameObject.GetComponent<Rigidbody2D>().sharedMaterial = frictionMaterial;
            }
        }
    }

    private void OnCollisionExit2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Ball") && !Vertical)
        {
            move = true;
            if(!Vertical)
            {
                coll.gameObject.GetComponent<Rigidbody2D>().sharedMaterial = BallMaterial;
            }
        }
    }

    private void OnCollisionStay2D(Collision2D coll)
    {
        // While the ball rests on a body that has finished moving, its material is restored on
        // each contact step.
        if (coll.gameObject.CompareTag("Ball") && moveFinished && !Vertical)
        {
            move = true;
            if (!Vertical)
            {
                coll.gameObject.GetComponent<Rigidbody2D>().sharedMaterial = BallMaterial;
            }
        }
    }

}
