/*
 * Modal waiting tip for family network requests. Open shows a spinner dialog and stores it in the
 * static instance, ShowTip swaps the spinner for a toaster message, and Close tears it down.
 * Tap-to-dismiss stays off until a message is shown or the countdown runs out, and a toaster's
 * dismissal closes the dialog.
 */
using UnityEngine;
using Holoville.HOTween;
using System;

namespace RalmeBex
{
    public class FamilyNetTip : MonoBehaviour
    {
        public GameObject spinnerSun;
        public static FamilyNetTip instance;
        public Action<int> finishCallback;
        public Action timeoutCallback;
        public SVDismissDialogOnTap dialogScrim;
        public SVToaster toaster;
        public float timeTick = 10;

        void Start()
        {
            dialogScrim = this.GetComponent<SVDialog>().dialogScrim.GetComponent<SVDismissDialogOnTap>();
            // While the request is pending, taps cannot dismiss the tip.
            dialogScrim.enabled = false;
            transform.parent.localPosition = new Vector3(0, 0, -100);
        }

        void Update()
        {
            // Counts down from timeTick seconds, 10 by default. Once it drops below zero, taps may
            // dismiss the tip and the timeout callback runs once, since it is cleared after its
            // call.
            if (timeTick >= 0)
            {
                timeTick -= Time.deltaTime;
            }
            else
            {
                if (dialogScrim != null)
                {
                    dialogScrim.enabled = true;
                }

                if (timeoutCallback != null)
                {
                    timeoutCallback();
                    timeoutCallback = null;
                }
            }
        }

        static void ViewNetState(bool show)
        {
            if (show)
            {
                instance = SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("ui-prefabs-f2m/family/jz_NetTip")).GetComponent<FamilyNetTip>();
                FamilyNetTip.ShowSpinner(true);
            }
            else
            {
                if (instance != null)
                {
                    if (instance.toaster != null)
                    {
                        // The dismissal handler is removed first, so the toaster finishing later
                        // does not call Close again.
                        instance.toaster.DismissComplete -= FamilyNetTip.Close;
                        instance.toaster = null;
                    }

                    SVUIManager.Instance.CloseDialog(instance.gameObject, false, false);
                    instance = null;
                }
            }
        }

        public static void ShowSpinner(bool enable)
        {
            // Requires an open instance.
            instance.spinnerSun.SetActive(enable);
        }

        public static void ShowTip(bool enable, string str)
        {
            // With no open tip, the message is shown as a plain toaster and nothing is closed
            // afterward.
            if (FamilyNetTip.instance == null)
            {
                MarketTools.ShowMarketToaster(str, 1.5f);
                return;
            }

            FamilyNetTip.ShowSpinner(false);
            instance.toaster = MarketTools.ShowMarketToaster(str, 1.5f);
            if (instance.toaster != null)
            {
                instance.toaster.DismissComplete += FamilyNetTip.Close;
            }

            if (instance.dialogScrim != null)
            {
                instance.dialogScrim.enabled = true;
            }
        }
        
        public static void Close()
        {
            ViewNetState(false);
        }

        public static void Open()
        {
            ViewNetState(true);
        }

        void OnDestroy()
        {
            
        }
    }
}
