// Plays one of its particle systems (by index) and stops the others.
using UnityEngine;

public class ParticleScriptControl : MonoBehaviour
{
    public ParticleSystem[] particleSystems = new ParticleSystem[0];

    public int Current { get; private set; }

    public void setParticleSystem(int index)
    {
        Current = index;
        for (int i = 0; i < particleSystems.Length; i++)
        {
            if (particleSystems[i] == null)
            {
                continue;
            }
            if (i == index)
            {
                particleSystems[i].Play();
            }
            else
            {
                particleSystems[i].Stop();
            }
        }
    }
}
