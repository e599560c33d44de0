/*
 * Drives one particle system in two ways: it can emit a one-off burst of particles, or it can loop
 * continuously until looping is switched off and the system stops.
 */
using UnityEngine;

public class ParticlesPlayer : MonoBehaviour
{
    public ParticleSystem particles;

    public void ShowParticles(int count = 10)
    {
        particles.Emit(count);
    }

    public void StartContinuousEmission()
    {
        particles.loop = true;
        particles.Play();
    }

    public void StopEmission()
    {
        particles.loop = false;
        particles.Stop();
    }
}
