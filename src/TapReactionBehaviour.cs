// Plays a tapped object's reaction effect (its particle systems), when it has one.
using UnityEngine;

public class TapReactionBehaviour : MonoBehaviour
{
    public ParticleSystem[] effects = new ParticleSystem[0];

    public bool existsEffect()
    {
        foreach (ParticleSystem effect in effects)
        {
            if (effect != null)
            {
                return true;
            }
        }
        return false;
    }

    public void PlayEffect()
    {
        foreach (ParticleSystem effect in effects)
        {
            if (effect != null)
            {
                effect.Play();
            }
        }
    }
}
