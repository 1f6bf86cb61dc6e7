/*
 * An empty MonoBehaviour whose Start, OnDestroy and OnDialogClosing hooks do nothing.
 */
using UnityEngine;
using LTComm;
using AlnoLor;

public class MarketMainPanel : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
    }

    private void OnDialogClosing()
    {
    }
}
