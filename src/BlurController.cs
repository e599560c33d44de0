using UnityEngine;

/// <summary>
/// On the liquid camera: the number of blur passes; the renderer does the blurring.
/// </summary>
public class BlurController : MonoBehaviour
{
    public int iterations;
}
