using UnityEngine;

// The "connect to see your friends" dialog; remembers whether its connect button was used and with the incentive.
public class FriendsConnectDialog : MonoBehaviour
{
    public bool connectButtonClicked;
    public bool incentivizedConnect;
}
