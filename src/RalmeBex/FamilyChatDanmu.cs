using UnityEngine;

namespace RalmeBex
{
    // A chat line flying across the screen from right to left ("danmu"); it hides itself, back to the pool, once past the left edge.
    public class FamilyChatDanmu : MonoBehaviour
    {
        public UILabel lable;
        public UILabel nameLabel;
        public float speed = 200f;
        public float startX = 600f;
        public float endX = -900f;
        public float minY = -150f;
        public float maxY = 250f;

        // Shows who said the line; the player's own lines are coloured.
        public void SetName(ulong uid)
        {
            string name = uid.ToString();
            FriendInfo fi;
            if (uid == SocialNet.UserID)
            {
                name = GameRegister.getPlayerName();
            }
            else if (Haoyou.friendInfoDic != null && Haoyou.friendInfoDic.TryGetValue(uid.ToString(), out fi))
            {
                name = fi.name;
            }
            else
            {
                FamilyMember member = FamilyInfoMgr.Instance.mFamilyMember.Find(m => m.id == uid);
                if (member != null)
                {
                    name = member.name;
                }
            }
            if (nameLabel != null)
            {
                nameLabel.text = name;
            }
            if (lable != null)
            {
                lable.color = uid == SocialNet.UserID ? Color.yellow : Color.white;
            }
        }

        // Puts the line back at the right edge at a random height.
        public void ResetDanmu()
        {
            transform.localScale = Vector3.one;
            transform.localPosition = new Vector3(startX, Random.Range(minY, maxY), 0f);
        }

        void OnEnable()
        {
            ResetDanmu();
        }

        void Update()
        {
            Vector3 p = transform.localPosition;
            p.x -= speed * Time.deltaTime;
            transform.localPosition = p;
            if (p.x < endX)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
