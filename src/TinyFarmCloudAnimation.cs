/*
 * Shows one randomly picked cloud variant out of the array, hiding all others, and destroys its
 * own GameObject sixty seconds after Start.
 */
using UnityEngine;

public class TinyFarmCloudAnimation : MonoBehaviour
{
    public GameObject cloudRoot;
    public GameObject[] cloudObject;
    // Use this for initialization
    void Start()
    {
        int index = Random.Range(0, cloudObject.Length);
        for (int i = 0; i < cloudObject.Length; i++)
        {
            cloudObject[i].SetActive(i == index);
        }

        this.Invoke("DestroyThisGameObject", 60f);
    }

    void DestroyThisGameObject()
    {
        GameObject.Destroy(this.gameObject);
    }
}
