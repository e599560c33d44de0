using UnityEngine;

/// <summary>
/// A loose level object. It counts as grounded the way a ball does: on the ground, or touching a
/// grounded ball or object. Ball marks objects that sound like a ball when a ball hits them.
/// </summary>
public class MoveableObjectControl : MonoBehaviour
{
    public bool Grounded;
    public Rigidbody2D rb;
    public bool Ball;

    void OnEnable()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Ground"))
        {
            Grounded = true;
        }
        if (coll.gameObject.CompareTag("Ball") && coll.gameObject.GetComponent<BallControl>().Grounded)
        {
            Grounded = true;
        }
        if (coll.gameObject.CompareTag("MoveObject") && coll.gameObject.GetComponent<MoveableObjectControl>().Grounded)
        {
            Grounded = true;
        }
    }
}
