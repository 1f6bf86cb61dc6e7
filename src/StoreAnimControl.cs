using UnityEngine;

// Holds the pieces of the store's entrance animation: its camera, the spline camera path, the animated mascot and its renderer.
public class StoreAnimControl : MonoBehaviour
{
    public Camera Comein;
    public SplineCamera spCamera;
    public Animator AnimObjs;
    public SkinnedMeshRenderer bearRender;
}
