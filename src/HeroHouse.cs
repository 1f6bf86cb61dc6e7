using UnityEngine;

// A hero's house on the farm; found by the id of its game data (SVDataScript) or its name.
public class HeroHouse : MonoBehaviour
{
    public string HouseId
    {
        get
        {
            SVDataScript data = GetComponent<SVDataScript>();
            return data != null && !string.IsNullOrEmpty(data.ProtoInstanceName) ? data.ProtoInstanceName : gameObject.name;
        }
    }
}
