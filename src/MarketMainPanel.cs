using UnityEngine;
using ClientServices.Monitor;
using LTComm;
using AlnoLor;
using SpawnPool = DragonSpires.SpawnPool;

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
