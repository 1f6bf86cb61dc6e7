// What a building does when tapped: the animations and particle effects it plays.
using UnityEngine;

public class TapReactionAnimation : MonoBehaviour
{
    public Animation[] animComponents = new Animation[0];
    public ParticleSystem[] particleSystems = new ParticleSystem[0];
    public AnimationClip defaultAnimation;
}
