/*
 * Shows a titled confirmation dialog with confirm and cancel actions. It closes with a
 * shrink-and-destroy animation unless the game is starting; in that case it closes through
 * SVUIManager and replays the box particle effect.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GiftSpecialDialog : MonoBehaviour {

    public UILabel labelTitle;
    public UILabel labelPayDesc;
    public UILabel labelBtnConfirm;

    public System.Action confirmAcion;

    public System.Action cancleAction;

    /// <summary>
    /// A null callback leaves any previously set action in place rather than clearing it.
    /// </summary>
    public void SetUp(string payDesc, string title, System.Action callback, System.Action cancleCallback) {

        labelTitle.text = title;
        labelPayDesc.text = payDesc;

        if (callback != null) {
            this.confirmAcion = callback;
        }

        if (cancleCallback != null) {
            cancleAction = cancleCallback;
        }
    }

    public void OnConfirm() {
        // Cleared before OnClose, which would otherwise also run the cancel action.
        cancleAction = null;
        OnClose();
        if (confirmAcion != null) {
            confirmAcion.Invoke();
        }
    }

    public void OnClose() {
        if (!SVBootstrap.Instance.ToStartGame) {
            TweenParms tweenParms = new TweenParms();
            tweenParms = tweenParms.Prop("localScale", new Vector3(0.0001f, 0.0001f, 0.0001f));
            tweenParms = tweenParms.Ease(EaseType.EaseOutBack);

            HOTween.To(this.transform, 0.5f, tweenParms);
            // The object is destroyed after 0.45 s, slightly before the 0.5 s scale tween ends.
            StartCoroutine(DestroyDelay());
        } else {
            SVUIManager.Instance.CloseDialog(gameObject);
            if (BoxEntrance.Instance != null) {
                BoxEntrance.Instance.playBoxParticleEffect(true);
            }
        }

        if (cancleAction != null) {
            cancleAction.Invoke();
        }
    }

    IEnumerator DestroyDelay() {
        yield return new WaitForSeconds(0.45f);

        Destroy(this.gameObject);
    }

}
