using UnityEngine;
using LTUnityComm;

public class MarketShelfGoods : MonoBehaviour
{
}
