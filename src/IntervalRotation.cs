/*
 * Rotates the object by angleToAdd in cycles: wait gap seconds, tween over 0.5 s, repeat.
 */
using UnityEngine;
using DG.Tweening;

public class IntervalRotation : MonoBehaviour {

    public float gap;
    public float angleToAdd;
    Rigidbody2D rb;
    float currentRotation;

    // Use this for initialization
    void Start () {
        rb = GetComponent<Rigidbody2D>();
        currentRotation = rb.rotation;
        Invoke("RotateInGap", gap);

    }

    // Update is called once per frame
    void Update () {
        
    }

    public void RotateInGap()
    {
        transform.DORotate(new Vector3(0f, 0f, currentRotation + angleToAdd), 0.5f).OnComplete(() =>
        {
            // The target advances only after the tween ends; with gap 1 and angle 90, it reaches
            // 90 at 1.5 s and 180 at 3 s.
            currentRotation += angleToAdd;
            Invoke("RotateInGap", gap);
        });
    }
}
