/*
 * Empty marker component that needs a ParticleSystem and is allowed once per object.
 */
using UnityEngine;


namespace ShapeFX
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(ParticleSystem))]
    public class ShFX_Variants : MonoBehaviour
    {
    }
}
