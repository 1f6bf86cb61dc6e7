/*
 * Shows a slider that fills over a given number of seconds, then runs an optional callback and
 * replaces itself with a particle effect. CreateGameProgressBar instantiates the prefab from
 * Resources, and Init must be called before the bar starts moving.
 */
using System;
using UnityEngine;

public class GameProgressBar : MonoBehaviour
{
    public UISlider progress;
    public Transform target;
    float AllTime;
    float time;
    bool _run;
    Action callback;

    public static GameProgressBar CreateGameProgressBar()
    {
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("prefab_res/Resources/supermarket/GameProgressBar")) as GameObject;

        GameProgressBar gpb = go.GetComponent<GameProgressBar>();

        return gpb;
    }

    public void Awake()
    { }

    /// <summary>
    /// init the time time by seconds
    /// </summary>
    /// <param name="time"></param>
    public void Init(float time, Action callback = null)
    {
        AllTime = time;
        this.callback = callback;
        _run = true;

        // Update measures against this start time, which is never advanced, so the value is the
        // time since Init: with time 4, one second later the slider reads 0.25. Real time is used,
        // so Time.timeScale does not slow it.
        _timeAtLastFrame = Time.realtimeSinceStartup;
    }

    float _timeAtLastFrame;
    float _deltaTime;

    public void Update()
    {
        if (!_run)
            return;

        time = Time.realtimeSinceStartup - _timeAtLastFrame;
        float dep = time / AllTime;

        progress.sliderValue = dep;

        if (dep >= 1)
        {
            if (callback != null)
                callback();

            PlayDoneEffect();
        }
    }

    public void PlayDoneEffect()
    {
        // Unity destroys the object at the end of the frame, so the lines below can still read its
        // parent to place the effect on the UI layer at z -1000.
        UnityEngine.Object.Destroy(this.gameObject);
        GameObject effectGo = SVParticleEffectManager.Instance.Play(this.transform.parent, MarketHud.Instance.upgradeSpeedEffect, Vector3.zero);
        effectGo.layer = LayerMask.NameToLayer("UI");
        effectGo.transform.localPosition = new Vector3(0, 0, -1000);
    }
}
