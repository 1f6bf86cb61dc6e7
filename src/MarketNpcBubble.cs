/*
 * Sizes and shows a speech bubble for a market NPC. ShowTip writes the text, stretches the
 * background to the measured label size plus padding, then shows or hides the text, background and
 * optional arrow together. ShowIcon swaps the icon sprite.
 */
using UnityEngine;

public class MarketNpcBubble : MonoBehaviour
{
    public UISprite bg;
    public UILabel desc;
    public UISprite sprite;
    public UISprite jiantou;

    public void ShowTip(string str, bool show = true)
    {
        desc.text = str;
        Vector3 scale = bg.transform.localScale;
        Vector2 size = MarketTools.GetUILabelSize(desc);
        if (GameCenter.Instance.GameLanguage == SystemLanguage.Japanese)
        {
            scale.x = size.x + 80;
        }
        else {
            scale.x = size.x + 80;
        }
        scale.y = size.y + 10;
        bg.transform.localScale = scale;

        desc.gameObject.SetActive(show);
        bg.gameObject.SetActive(show);
        if (null != jiantou) jiantou.gameObject.SetActive(show);
    }

    public void ShowIcon(string spriteName, bool show = true)
    {
        sprite.SetSprite(spriteName);
        sprite.gameObject.SetActive(show);
        // The current scale is multiplied, so each call shrinks the icon by a further factor of
        // 0.6.
        sprite.transform.localScale *= 0.6f;
    }

    void Start()
    {

    }
}
