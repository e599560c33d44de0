using UnityEngine;

/// <summary>
/// Turns the object about z at rotationSpeed degrees per second.
/// </summary>
public class MovingPlatform : MonoBehaviour
{
    public float rotationSpeed;

    void Update()
    {
        transform.Rotate(0f, 0f, rotationSpeed * Time.deltaTime);
    }
}
