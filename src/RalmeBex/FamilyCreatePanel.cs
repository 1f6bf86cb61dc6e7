/*
 * Dialog for naming and creating a family. Start fills the creation request with the player's id,
 * name, icon, vip and level. OnSend checks the typed name in several steps and checks level and
 * keys, then either sends the request or opens a purchase dialog. TrySendCreation sets
 * FamilyNetTip's success and timeout callbacks, then serializes the message and sends it. The 300
 * keys are deducted only in the success callback.
 */
using System.Collections.Generic;
using LTComm;
using UnityEngine;

namespace RalmeBex
{
    //家族创建界面
    public class FamilyCreatePanel : MonoBehaviour
    {
        private FamilyCreationRequestMsg familyMsg;
        public UIInput nameInput;
        public GameObject spinnerSun;
        public UILabel lblNetError;

        public SVTooltip TooltipPrefab = null;
        public GameObject TooltipContainer = null;
        private SVTooltip _tooltip;

        private bool createBykey = false;
        private bool createBycoin = false;
        // Use this for initialization
        void Start()
        {
            // The request is built here, so OnSend relies on Start having run first.
            familyMsg = new FamilyCreationRequestMsg();
            familyMsg.selfId = SocialNet.UserID;
            familyMsg.selfName = GameRegister.getPlayerName();
            familyMsg.selfFace = PlayerPrefs.GetInt("LtIconId", 1);
            familyMsg.selfVip = PlayerPrefs.GetInt("LtVip", 0);
            familyMsg.selfLevel = SVLevelManager.Instance.Level;
            familyMsg.selfProsperity = 0;
            familyMsg.selfFamilyMemberClass = 0;
        }

        void OnClose()
        {
            SVUIManager.Instance.CloseDialog(gameObject);
        }

        void OnSend()
        {
            //名字
            string desNameTip = NameManager.Instance.checkRightfulForFamily(nameInput.text);
            // This first check runs on the untrimmed text and clears the input when it fails; the
            // later checks keep the text.
            if (desNameTip != null)
            {
                nameInput.text = string.Empty;
                showTip(TooltipContainer, desNameTip);
                return;
            }
            //屏蔽
            string trimName = nameInput.text.Trim();
            // The second check runs on the trimmed name and reports its failure with a toaster
            // instead of the tooltip.
            string desTip = NameManager.Instance.checkRightful(trimName);
            if (desTip != null)
            {
                ToasterHelper.ShowInfoToaster(desTip, 1.5f);
                return;
            }
            // The emptiness check comes after checkRightful, so an empty name reaches it only when
            // checkRightful returns null for it.
            if(trimName == string.Empty){
                ToasterHelper.ShowInfoToaster("您还没有输入家族名哦", 1.5f);
                return;
            }
            //屏蔽词
            trimName = NameManager.Instance.ReplaceDisallowStrs(trimName);
            // The name sent is the trimmed text with disallowed words replaced, not the raw input.
            familyMsg.familyName = trimName;
            // The player's level is read as the count of "level" in the currency inventory; below
            // 5 the send stops.
            SVInventory inv = SVPlayer.Instance.GetInventory("currency");
            //属性：最低创建等级
            if (inv.GetCount("level") < 5)
            {
                ToasterHelper.ShowInfoToaster("您的角色等级需要达到5级", 1.5f);
                return;
            }

            // TrySendCreation runs before createBykey is set. The flag is read only inside the
            // finish callback, which runs after a server reply, so by then it is already true.
            if (inv.GetCount("key") >= 300)
            {
                TrySendCreation();
                createBykey = true;
                return;
            }
            // With fewer than 300 keys and no earlier send, a gift purchase dialog opens instead
            // of creating the family.
            if (!createBykey)
            {
                IAPManager_New.Instance.OpenGiftDialog((int)ShopType.Cash, 47, false, false, false, true);
                return;
            }
        }

        [ContextMenu ("创建家族")]
        private void TrySendCreation()
        {
            RalmeBex.FamilyNetTip.Open();
            // Both callbacks are set before Send, so the reply handling is already in place when
            // the request goes out.
            RalmeBex.FamilyNetTip.instance.finishCallback = delegate(int protocalId)
            {
                RalmeBex.FamilyNetTip.Close();
                SVUIManager.Instance.CloseAllDialogs();

                if (createBykey)
                {
                    // Keys are removed only after the server confirms the creation.
                    InventoryHelper.Currency.Remove("key", 300, string.Empty);
                }

                ToasterHelper.ShowInfoToaster("恭喜您成功创建" + familyMsg.familyName + "家族", 1.5f);
                OpenFamilymain();
            };
            RalmeBex.FamilyNetTip.instance.timeoutCallback = delegate()
            {
                RalmeBex.FamilyNetTip.ShowTip(true, LanguageConfManager.Instance.GetLanguageStrByKey("GNotice15"));
            };
            LTNet.DataStream writer = new LTNet.DataStream();
            familyMsg.Serialize(writer);
            AlnoLor.NetworkManager.Connector.Send(NetProtocols.FAMILY_CREATE, writer.ToArray());

        }


        public void Stop()
        {
        }

        public void CheckName()
        {

        }

        private void showTip(GameObject container, string tip)
        {
            if (TooltipPrefab != null && TooltipContainer != null)
            {
                _tooltip = SVTooltip.AddTooltip(container, TooltipPrefab.gameObject, tip);
            }
        }


        private void OpenFamilymain()
        {
            FamilyHelper.TryEnterFamily();
        }

        private static System.Action pendingAction;
    }
}
