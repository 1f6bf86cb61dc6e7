/*
 * A two-button dialog opened through SVUIManager from a prefab loaded with Resources. The static
 * show method stores the opened component in the static instance, sets its label when text is
 * given, and stores the OK and cancel callbacks that the private click handlers run when set.
 * OnDestroy drops both callbacks.
 */
using UnityEngine;
using LTComm;
using RalmeBex;
using System;

public class FamilyInviteDialog : MonoBehaviour
{

    public static FamilyInviteDialog instance;

    private Action OnOk;
    private Action OnCancle;

    public UILabel labelText;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
    }

    /// <summary>
    /// 确定回调事件
    /// </summary>
    private void OnOkClick()
    {
        if (OnOk != null)
        {
            OnOk();
        }
    }

    /// <summary>
    /// 取消回调事件
    /// </summary>
    private void OnCancleClick()
    {
        if (OnCancle != null)
        {
            OnCancle();
        }
    }

    /// <summary>
    /// 显示对话框
    /// </summary>
    public static void ShowFamilyInviteDialog(string text,Action onOk,Action onCancle)
    {
        instance = SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("ui-prefabs-f2m/family/jz_yaoqingjiaru_2")).GetComponent<FamilyInviteDialog>();
        // Null or empty text leaves the prefab's own label text in place.
        if (!string.IsNullOrEmpty(text))
        {
            instance.labelText.text = text;
        }
        instance.OnOk = onOk;
        instance.OnCancle = onCancle;
    }
    void OnDestroy()
    {
        OnOk = null;
        OnCancle = null;
    }
}
