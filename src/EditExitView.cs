/*
 * Closes the decoration editor when the exit button is clicked. It clears the editor flag, raises
 * the editor-mode notification with false, reopens the decorate dialog, runs the static lastcheck
 * callback and destroys this object. SuperMarket.notRaiseReset stays true while those calls run.
 * lastcheck is invoked without a null check, so it must be assigned before the click.
 */
using UnityEngine;
using System;

public class EditExitView : MonoBehaviour {
    public static Action lastcheck;
    public UIEventListener Btn_exist;
    float time = Time.realtimeSinceStartup;

    void Awake() {
        time = Time.realtimeSinceStartup;
        this.Btn_exist.onClick += delegate(GameObject go) {
            MarketDecorationSetting.Instance.isEditor.Value = false;
            SuperMarket.notRaiseReset = true;
            MarketNotifications.RaiseDecorateEditorMode(false);
            MarketHud.Instance.clickCDTime = 0;
            MarketHud.Instance.OpenDecorateDialog();
            lastcheck();
            SuperMarket.notRaiseReset = false;
            UnityEngine.Object.Destroy(base.gameObject);
        };
    }
}
