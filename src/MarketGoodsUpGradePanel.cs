using UnityEngine;

public class MarketGoodsUpGradePanel : MonoBehaviour
{
}
