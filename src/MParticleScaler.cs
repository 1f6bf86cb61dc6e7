// Scales its particle systems' sizes with the UI scale.
using UnityEngine;

public class MParticleScaler : MonoBehaviour
{
    public float particleScale = 1f;

    private float _applied = 1f;

    private void Update()
    {
        if (particleScale == _applied || particleScale <= 0f)
        {
            return;
        }
        float factor = particleScale / _applied;
        foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
        {
            system.startSize *= factor;
        }
        _applied = particleScale;
    }
}
