/*
 * Moves a UI element either back to its anchor origin or onto a given world-space point.
 */
using UnityEngine;

public class ParticlesDisplayer : MonoBehaviour
{
    public RectTransform imageTransform;

    public void ResetPosition()
    {
        imageTransform.anchoredPosition = Vector2.zero;
    }

    public void MoveToPosition(Vector3 pos)
    {
        imageTransform.position = pos;
    }
}
