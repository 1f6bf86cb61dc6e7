// Shows one of two groups of objects on a button: state 1 shows the first group, state 2 the second.
using UnityEngine;

public class ShowOrHideUI : MonoBehaviour
{
    public GameObject[] FirstGroup = new GameObject[0];
    public GameObject[] SecondGroup = new GameObject[0];

    public int State { get; private set; }

    public void Setup(int state)
    {
        State = state;
        foreach (GameObject go in FirstGroup)
        {
            if (go != null) go.SetActive(state == 1);
        }
        foreach (GameObject go in SecondGroup)
        {
            if (go != null) go.SetActive(state == 2);
        }
    }
}
