using UnityEngine;

// A panel of the alliance manager dialog; the dialog sets itself as the panel's Manager.
public class AllianceV2BasePanel : MonoBehaviour
{
    public AllianceV2ManagerDialog Manager { get; set; }
}
