/*
 * Counts down from flyDuration, starting in Awake, and destroys its GameObject once the remaining
 * time drops below zero.
 */
using UnityEngine;

public class UIShowSkillInfo : MonoBehaviour
{

    public UISprite SkillIcon;
    public UILabel SkillInfo;
    public UILabel skillname;
    public float flyDuration;
    private float time;
    private Vector3 InitPos;

    private float ShowTimes = 0.1f;
    private bool isShowTips = true;   
    void Awake()
    {
        time = flyDuration;
    }

    void Update()
    {
        time -= Time.deltaTime;
        if (time < 0)
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
