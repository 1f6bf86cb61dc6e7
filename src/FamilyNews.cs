/*
 * Holds a news type and content label; Start does nothing.
 */
using UnityEngine;

public class FamilyNews : MonoBehaviour
{
    public NewsType newType;
    public UILabel content;

    void Start()
    {
    
    }

}
