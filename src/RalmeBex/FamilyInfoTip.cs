/*
 * Two-button message box for family messages, opened from a prefab through SVUIManager.
 * ViewNetState(true) opens it, keeps it in the static instance, sets the label when text is given
 * and stores both callbacks. ViewNetState(false) closes it and clears all of these. Each button
 * runs its callback, if set, and then closes the box.
 */
using System;
using UnityEngine;

namespace RalmeBex
{
    public class FamilyInfoTip : MonoBehaviour
    {
        public static FamilyInfoTip instance;

        public UILabel lableTip;

        public Action okCallback;
        public Action cancleCallback;


        void Start()
        {

        }

        public static void ViewNetState(bool show, string info = null, Action ok = null, Action cancle = null)
        {
            if (show)
            {
                // Every show opens a new dialog and replaces instance, so a later close affects
                // only the last one opened.
                instance = SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("ui-prefabs-f2m/family/jz_infoTip")).GetComponent<FamilyInfoTip>();
                if (!string.IsNullOrEmpty(info))
                {
                    instance.lableTip.text = info;
                }
                instance.okCallback = ok;
                instance.cancleCallback = cancle;
            }
            else
            {
                // Closing when no box is open does nothing.
                if (instance != null)
                {
                    SVUIManager.Instance.CloseDialog(instance.gameObject, false, false);
                    instance.okCallback = null;
                    instance.cancleCallback = null;
                    instance = null;
                }
            }
        }

        private void OnOk()
        {
            if (okCallback != null)
            {
                okCallback();
            }
            ViewNetState(false);
        }

        private void OnCancle()
        {
            if (cancleCallback != null)
            {
                cancleCallback();
            }
            ViewNetState(false);
        }

        void OnDestroy()
        {

        }
    }
}
