using UnityEngine;

/// <summary>
/// Holds the up and down arrows of one sort header. FamilyMemberContent toggles them.
/// </summary>
public class FamilyMemberSort : MonoBehaviour
{
    public GameObject up;
    public GameObject down;
    // Use this for initialization
	void Start ()
    {
	
	}
}
