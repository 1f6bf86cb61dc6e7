// The dialog component: its scrim (tap outside to dismiss), its open and close hooks and tweens; SVUIManager counts it as open.
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class SVDialog : MonoBehaviour
{
    public delegate void DialogClosingHandler(GameObject target, bool slide);

    // Raised once a dialog has finished opening (after its open tween); not for a toaster, which such a dialog dismisses.
    public static event Action DialogFinishOpening;
    // Raised as any dialog starts closing.
    public static event DialogClosingHandler DialogClosing;
    // When set, decides when objects that wait for it are shown (it gets the action that shows them).
    public static Action<Action> DelayShowObj;

    public GameObject dialogScrim;
    public GameObject dialogContainer;
    public GameObject ModalDimmer;
    public bool isModal = true;
    public bool AnimateOnOpen;
    public bool AnimateOnClose;
    // A dialog that does not count as open (the super market itself, HUD-like dialogs).
    public bool IgnoreOpen;
    public bool DismissOnFocusOutside = true;
    public Vector3 hitZone = new Vector3(600f, 400f, 0f);
    public Vector3 hitZoneOffset = Vector3.zero;
    public bool overrideDefaultCloseTransitionSettings;
    public EaseType closeEaseType = EaseType.EaseInBack;
    public float closeDuration = 0.25f;

    // Runs once the dialog has closed.
    public Action CloseDelegate;
    // Raised when the dialog is dismissed by a tap outside it.
    public event Action DismissedOnTap;

    public bool IsOpen { get; private set; }
    // the frame it opened in: closing "all dialogs" in that frame spares it (it opened in their place)
    internal int OpenedFrame = -1;
    public bool IsClosing { get; private set; }

    void Awake()
    {
        if (dialogContainer == null)
        {
            dialogContainer = gameObject;
        }
        if (dialogScrim == null)
        {
            dialogScrim = new GameObject("DialogScrim");
            dialogScrim.transform.parent = transform;
            dialogScrim.transform.localPosition = new Vector3(0f, 0f, 10f);
            dialogScrim.transform.localScale = Vector3.one;
        }
        if (dialogScrim.GetComponent<Collider>() == null)
        {
            BoxCollider box = dialogScrim.AddComponent<BoxCollider>();
            box.size = new Vector3(4000f, 4000f, 1f);
        }
        SVDismissDialogOnTap dismiss = dialogScrim.GetComponent<SVDismissDialogOnTap>();
        if (dismiss == null)
        {
            dismiss = dialogScrim.AddComponent<SVDismissDialogOnTap>();
        }
        if (dismiss.Dialog == null)
        {
            dismiss.Dialog = gameObject;
        }
        if (dismiss.SVDialog == null)
        {
            dismiss.SVDialog = this;
        }
    }

    // Called by SVUIManager once the dialog object is made and shown.
    internal void OnOpened()
    {
        IsOpen = true;
        IsClosing = false;
        OpenedFrame = Time.frameCount;
        SVToaster toaster = GetComponent<SVToaster>();
        if (toaster != null)
        {
            toaster.Deploy();
        }
        if (AnimateOnOpen)
        {
            TweenIn(dialogContainer != null ? dialogContainer : gameObject);
        }
        StartCoroutine(FinishOpening(AnimateOnOpen ? SVUIManager.Instance.DialogOpenDuration : 0f));
    }

    private IEnumerator FinishOpening(float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        else
        {
            yield return null;
        }
        if (IsOpen && !IsClosing && DialogFinishOpening != null && GetComponent<SVToaster>() == null)
        {
            DialogFinishOpening();
        }
    }

    // Closes the dialog: its close hooks run, it leaves the open list and its object goes (after the close tween if asked).
    public void CloseDialog(bool dispose = false, bool tween = false)
    {
        if (IsClosing || this == null)
        {
            return;
        }
        IsClosing = true;
        IsOpen = false;

        gameObject.SendMessage("OnDialogClosing", SendMessageOptions.DontRequireReceiver);
        if (DialogClosing != null)
        {
            DialogClosing(gameObject, tween);
        }
        SVUIManager.Instance.DialogClosed(this);

        bool animate = (tween || AnimateOnClose) && !dispose && gameObject.activeInHierarchy;
        if (animate)
        {
            TweenOut(dialogContainer != null ? dialogContainer : gameObject);
            StartCoroutine(DestroyAfter(overrideDefaultCloseTransitionSettings ? closeDuration : SVUIManager.Instance.DialogCloseDuration));
        }
        else
        {
            Finish();
        }
    }

    private IEnumerator DestroyAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        Finish();
    }

    private void Finish()
    {
        Action onClosed = CloseDelegate;
        CloseDelegate = null;
        Destroy(gameObject);
        if (onClosed != null)
        {
            onClosed();
        }
    }

    // The scrim was tapped: tell the listeners and close.
    public void DismissFromTap()
    {
        if (!DismissOnFocusOutside || IsClosing)
        {
            return;
        }
        if (DismissedOnTap != null)
        {
            DismissedOnTap();
        }
        SVUIManager.Instance.CloseDialog(gameObject, false, true);
    }

    // Scales an object up from nothing to its size.
    public static Tweener TweenIn(GameObject target)
    {
        if (target == null)
        {
            return null;
        }
        Vector3 scale = target.transform.localScale;
        if (scale.x < 0.02f)
        {
            scale = Vector3.one;
        }
        target.SetActive(true);
        target.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        float duration = SVUIManager.Instance.DialogOpenDuration;
        return HOTween.To(target.transform, duration, new TweenParms().Prop("localScale", scale).Ease(SVUIManager.Instance.DialogOpenEase));
    }

    // Scales an object down to nothing.
    public static Tweener TweenOut(GameObject target)
    {
        if (target == null)
        {
            return null;
        }
        SVDialog dialog = target.GetComponent<SVDialog>();
        EaseType ease = SVUIManager.Instance.DialogCloseEase;
        float duration = SVUIManager.Instance.DialogCloseDuration;
        if (dialog != null && dialog.overrideDefaultCloseTransitionSettings)
        {
            ease = dialog.closeEaseType;
            duration = dialog.closeDuration;
        }
        return HOTween.To(target.transform, duration, new TweenParms().Prop("localScale", new Vector3(0.01f, 0.01f, 0.01f)).Ease(ease));
    }
}
