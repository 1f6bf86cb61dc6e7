/*
 * One row of the family list. SetUp shows a family's name, level and member count, and picks which
 * button is visible. OnApply sends a join request with the family id. Its finish callback records
 * the application, closes all dialogs and opens the main panel.
 */
using LTComm;
using UnityEngine;

namespace RalmeBex
{
    public class FamilyListItem : MonoBehaviour
    {

        public FamilyItem _info; //2015-6-9 save data

        public UILabel familyName;
        public UILabel familyLevel;
        public UILabel familyCount;
        public GameObject positiveBtn;
        public GameObject negtiveBtn;

        void Start()
        {

        }

        private void OnApply()
        {
            FamilyHelper.Send(NetProtocols.FAMILY_JOIN, code =>
            {
                LTComm.Singleton<FamilyInfoMgr>.Instance.SaveHasApplies(_info);
                SVUIManager.Instance.CloseAllDialogs();
                SVUIManager.Instance.OpenCustomDialog<FamilyMainPanel>();
            }, null, "i", _info.id);
        }

        public void SetUp(FamilyItem itemData)
        {
            if (itemData != null)
            {
                _info = itemData;
                familyName.text = itemData.name;
                familyLevel.text = string.Format("等级.{0}", itemData.level);
                familyCount.text = string.Format("{0}/{1}",itemData.memberAmount,itemData.memberAmountLimit);
                UpdateBtnApplies(_info);
                // A full family hides both buttons, overriding what UpdateBtnApplies just chose.
                if (itemData.memberAmount == itemData.memberAmountLimit)
                {
                    positiveBtn.SetActive(false);
                    negtiveBtn.SetActive(false);
                }
            }
        }

        public void UpdateBtnApplies(FamilyItem item)
        {
            // An application already stored for this id shows the negative button; otherwise only
            // the positive button shows.
            if (LTComm.Singleton<FamilyInfoMgr>.Instance.GetHasAppliesById(item.id) != null)
            {
                positiveBtn.SetActive(false);
                negtiveBtn.SetActive(true);
            }
            else
            {
                positiveBtn.SetActive(true);
                negtiveBtn.SetActive(false);
            }
        }
    }
}
