/*
 * Makes a set of gift package dialogs act as a single-choice list whose choice drives one shared
 * buy button. SetUp stores the list and the shared dialog, hooks each entry's click to SelectItem,
 * then selects a random entry. SelectItem relies on both fields, so it must not run before SetUp.
 */
using UnityEngine;
using System.Collections.Generic;

public class WelfareJXListControl : MonoBehaviour
{

    private List<WelfareGiftPackageDialog> _wgpds;
    private WelfareGiftPackageDialog _dialog;
    public void SetUp(List<WelfareGiftPackageDialog> wgpds, WelfareGiftPackageDialog welfareGiftPackageDialog)
    {
        _wgpds = wgpds;
        _dialog = welfareGiftPackageDialog;

        foreach (WelfareGiftPackageDialog wgpd in wgpds)
        {
            wgpd.GetComponent<UIEventListener>().onClick += delegate(GameObject go)
            {
                SelectItem(go.GetComponent<WelfareGiftPackageDialog>());
            };
        }

        // Random.Range with int arguments excludes the upper bound, so idx is a valid index; an
        // empty list throws on the next line.
        int idx = Random.Range(0, wgpds.Count);
        SelectItem(wgpds[idx]);
    }

    private void SelectItem(WelfareGiftPackageDialog welfareGiftPackageDialog)
    {

        foreach (WelfareGiftPackageDialog wgpd in _wgpds)
        {
            bool select = wgpd == welfareGiftPackageDialog;

            wgpd.GetComponent<WelfareAdditionInfo>().OverrideListItem[0].SetActive(select);


            if (select)
            {
                _dialog.btn_buy_label.text = wgpd.btn_buy_label.text;
                _dialog.buy_obj.GetComponent<UIButtonMessage>().target = wgpd.gameObject;
            }
        }
    }
}
