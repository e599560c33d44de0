using UnityEngine;

/// <summary>
/// A star of the level; taken once a ball or the liquid reaches it.
/// </summary>
public class StarControl : MonoBehaviour
{
    public bool taken;
}
