// Marks the cells its object stands on (sizeX by sizeZ from its position) as taken while enabled.
using UnityEngine;

public class SVObstruction : MonoBehaviour
{
    public int sizeX = 1;
    public int sizeZ = 1;

    private void OnEnable()
    {
        SVObstructionManager.Instance.AddObstruction(this);
    }

    private void OnDisable()
    {
        SVObstructionManager.Instance.RemoveObstruction(this);
    }
}
