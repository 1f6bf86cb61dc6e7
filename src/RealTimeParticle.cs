/*
 * Keeps a particle system animating while the game is paused by advancing it by real elapsed time
 * whenever Time.timeScale is zero.
 */
using UnityEngine;

/// <summary>
/// 实时更新粒子系统
/// </summary>
public class RealTimeParticle : MonoBehaviour
{
    private float _timeAtLastFrame;
    private ParticleSystem _particleSystem;
    private float _deltaTime;

    public void Awake()
    {
        _timeAtLastFrame = Time.realtimeSinceStartup;
        _particleSystem = this.gameObject.GetComponent<ParticleSystem>();
    }

    public void Update()
    {
        // The timestamp is updated every frame, so each step during a pause is one frame of real
        // time, not the whole time since Awake.
        _deltaTime = Time.realtimeSinceStartup - _timeAtLastFrame;
        _timeAtLastFrame = Time.realtimeSinceStartup;
        if (Time.timeScale == 0)
        {
            _particleSystem.Simulate(_deltaTime, false, false);
            _particleSystem.Play();
        }
    }
}
