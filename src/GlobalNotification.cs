/*
 * Scrolling banner. ShowNotification sets the font size and text and restarts the scroll
 * coroutine. The coroutine places the root just off the right edge, moves it left at Speed units
 * per second until x reaches 0, holds for pauseTime seconds, then keeps moving left until it is
 * off the left edge. Awake stores the singleton and the resting y.
 */
using UnityEngine;
using System.Collections;

public class GlobalNotification : MonoBehaviour
{
    public static GlobalNotification instance;

    public UILabel InfoText;
    public UIWidget Background;
    public Transform Root;

    public float Speed;

    private float pos_y;

    private float pauseTime;

    public void Awake()
    {
        instance = this;
        pos_y = Root.localPosition.y;
    }

    private Vector2 ScreenSize
    {
        get
        {
            return SVUIManager.Instance.FullScreenDimensions;
        }
    }

    private Vector2 ContentSize
    {
        get
        {
            return Background.transform.localScale;
        }
    }

    public void ShowNotification(string message, int fontSize, float pauseTime)
    {
        this.pauseTime = pauseTime;
        InfoText.GetComponent<SVLabelFit>().DesiredFontSize = fontSize;
        InfoText.transform.localScale = Vector3.one * fontSize;
        InfoText.text = message;
        // Stopping first lets a new message replace one that is still moving.
        StopAllCoroutines();
        StartCoroutine(StartMoving());
    }

    IEnumerator StartMoving()
    {
        // Waits one frame after the new text is set before sizes are read.
        yield return null;

        // Example: screen width 1000 and content width 200 start the banner at x 700 and end it at
        // -700.
        Root.localPosition = new Vector3((ScreenSize.x * 0.5f) + ContentSize.x, pos_y, 0f);

        float targetPosX = -ScreenSize.x * 0.5f - ContentSize.x;

		while (Root.localPosition.x > 0f)
        {
            yield return null;
            Root.Translate(Vector3.left * Speed * Time.deltaTime);
        }

        // Snaps to exactly 0, since the last step of the loop can overshoot past it.
        Root.localPosition = new Vector3(0f, pos_y, 0f);

        yield return new WaitForSeconds(pauseTime);

        while (Root.localPosition.x > targetPosX)
        {
            yield return null;
            Root.Translate(Vector3.left * Speed * Time.deltaTime);
        }
    }
}
