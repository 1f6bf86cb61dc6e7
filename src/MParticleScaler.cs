// Scales its particle systems with the UI scale.
using UnityEngine;

public class MParticleScaler : MonoBehaviour
{
    public float particleScale = 1f;

    private float _applied = -1f;

    private void Update()
    {
        if (particleScale == _applied || particleScale <= 0f)
        {
            return;
        }
        foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
        {
            system.transform.localScale = Vector3.one * particleScale;
        }
        _applied = particleScale;
    }
}
