/*
 * Adds the robot pay dialog under root the first time this object is enabled. When neither local
 * time nor the network module is in use, it adds the dialog at once. Otherwise it first waits for
 * a request's reply.
 */
using AlnoLor;
using UnityEngine;

public class WelfareRobot : MonoBehaviour
{
    public GameObject robotPayDialog;
    public GameObject root;
    private bool isInit;

    void OnEnable()
    {
        if (!isInit)
        {
            if (GameCenter.Instance.UseLocalTime)
            {
                Init();
            }
            else
            {
                if (GameCenter.NeedOpenNetModule)
                {
                    AlnoLor.FmRequest.SendWithReconnect(657430u,
                                                        751,
                                                        (i) =>
                                                        {
                                                            Init();
                                                        });
                }
                else
                {
                    Init();
                }
            }
        }
    }

    private void Init()
    {
        // isInit is set here rather than in OnEnable, so re-enabling before the reply arrives
        // sends the request again.
        isInit = true;
        NGUITools.AddChild(root, robotPayDialog);
    }
    void Start() { }
}
