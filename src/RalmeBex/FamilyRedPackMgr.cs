/*
 * Singleton holding one family red pack, which is created on first read, plus a callback field
 * that takes a red pack.
 */
using UnityEngine;

namespace RalmeBex
{
    public class FamilyRedPackMgr : LTComm.Singleton<FamilyRedPackMgr>
    {
        private FamilyRedPack redPack;
        public FamilyRedPack mRedPack
        {
            get {
                if (redPack == null)
                {
                    redPack = new FamilyRedPack();
                }

                return redPack;
            }
        }

        public System.Action<FamilyRedPack> redPackCallBack;
    }
}
