using UnityEngine;

// A friend's card: name, level, likes and picture; in the invite list it shows an invite button.
public class FriendCell : MonoBehaviour
{
    public enum State
    {
        EMPTY,
        INVITE,
    }

    public UILabel nameLabel;
    public SVLabelFit levelLabel;
    public UILabel LikesAmount;
    public GameObject LikedState;
    public UIButton LikeButton;
    public UIButton InviteButton;
    public UISprite allianceBanner;
    public GameObject pictureContainer;

    public Friend friend;
    public State state;
    public int index;

    public void Setup(Friend f, State s, int idx)
    {
        friend = f;
        state = s;
        index = idx;
        if (nameLabel != null)
        {
            nameLabel.text = f.Name;
        }
        if (levelLabel != null)
        {
            levelLabel.label.text = f.Level > 0 ? f.Level.ToString() : string.Empty;
        }
        if (LikesAmount != null)
        {
            LikesAmount.text = f.NumLikes.ToString();
        }
        if (InviteButton != null)
        {
            InviteButton.gameObject.SetActive(s == State.INVITE);
        }
    }
}
