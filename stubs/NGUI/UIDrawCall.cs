// Stand-in for NGUI: UIDrawCall, here only the clipping modes that panels use (nothing is drawn).
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, HardClip, AlphaClip, SoftClip }
}
