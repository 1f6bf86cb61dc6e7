// A toaster: a short message panel that slides in, stays a moment and goes; one is active at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SVToaster : MonoBehaviour
{
    public static event Action<SVToaster> GlobalDeployBegin;
    public static event Action<SVToaster> GlobalDismissBegin;

    private static readonly List<SVToaster> _live = new List<SVToaster>();

    // The newest toaster on screen, or null.
    public static SVToaster ActiveToaster
    {
        get
        {
            _live.RemoveAll(t => t == null);
            return _live.Count > 0 ? _live[_live.Count - 1] : null;
        }
    }

    // Seconds before the toaster goes by itself (0: it stays until dismissed).
    public float maxLifetime = 5f;
    public float dismissDuration = 0.25f;

    public event Action DismissComplete;

    private bool _dismissing;

    // Called once the toaster is shown (spawned, or opened as a dialog).
    public void Deploy()
    {
        if (_live.Contains(this))
        {
            return;
        }
        _live.Add(this);
        if (GlobalDeployBegin != null)
        {
            GlobalDeployBegin(this);
        }
        if (maxLifetime > 0f)
        {
            StartCoroutine(DismissLater(maxLifetime));
        }
    }

    void OnDestroy()
    {
        _live.Remove(this);
    }

    private IEnumerator DismissLater(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Dismiss();
    }

    // Shows a new toaster made from the prefab, in place of any toaster on screen.
    public static SVToaster SpawnToaster(SVToaster prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        DismissAllToasters();
        SVDialog asDialog = prefab.GetComponent<SVDialog>();
        if (asDialog != null)
        {
            // opening the dialog deploys it
            return SVUIManager.Instance.OpenDialog(asDialog).GetComponent<SVToaster>();
        }
        GameObject go = (GameObject)Instantiate(prefab.gameObject);
        go.name = prefab.gameObject.name;
        go.transform.parent = SVUIManager.Instance.transform;
        go.transform.localPosition = prefab.transform.localPosition;
        go.transform.localScale = prefab.transform.localScale;
        go.SetActive(true);
        SVToaster toaster = go.GetComponent<SVToaster>();
        toaster.Deploy();
        return toaster;
    }

    public static void DismissAllToasters()
    {
        foreach (SVToaster toaster in _live.ToArray())
        {
            if (toaster != null)
            {
                toaster.Dismiss();
            }
        }
    }

    public void Dismiss()
    {
        if (_dismissing || this == null)
        {
            return;
        }
        _dismissing = true;
        _live.Remove(this);
        if (GlobalDismissBegin != null)
        {
            GlobalDismissBegin(this);
        }
        if (gameObject.activeInHierarchy && dismissDuration > 0f)
        {
            SVDialog.TweenOut(gameObject);
            StartCoroutine(FinishDismiss(dismissDuration));
        }
        else
        {
            Gone();
        }
    }

    private IEnumerator FinishDismiss(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Gone();
    }

    private void Gone()
    {
        SVDialog dialog = GetComponent<SVDialog>();
        if (dialog != null)
        {
            dialog.CloseDialog(true, false);
        }
        else
        {
            Destroy(gameObject);
        }
        if (DismissComplete != null)
        {
            DismissComplete();
        }
    }
}
