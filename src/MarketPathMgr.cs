using UnityEngine;

public class MarketPathMgr : MonoBehaviour
{
}
