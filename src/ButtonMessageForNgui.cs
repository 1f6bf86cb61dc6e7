/*
 * Turns NGUI's OnClick and OnPress messages, which need the required collider, into two Inspector
 * events. Clicking fires the click event. After a press lasts 0.8 seconds, the hold event fires
 * every frame until release resets the countdown.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(BoxCollider))]
public class ButtonMessageForNgui : MonoBehaviour
{
    [SerializeField]
    public UnityEvent ClickEvent;
    [SerializeField]
    public UnityEvent HoldEvent;
    
    private float delay = 0.8f;
    private float delayC;

    private bool isPress = false;

    public void Awake()
    {
        this.delayC = delay;
    }
    public void Update()
    {
        if (isPress)
        {
            this.delayC -= Time.deltaTime;
            if(delayC<= 0 && HoldEvent != null)
            {
                HoldEvent.Invoke();
            }
        }
    }
    private void OnClick()
    {
        if (ClickEvent != null)
        {
            ClickEvent.Invoke();
        }
    }

    private void OnPress(bool isPressed)
    {
        isPress = isPressed; 
        if (!isPressed)
        {
            this.delayC = this.delay;
        }
    }
}
