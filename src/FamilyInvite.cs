/*
 * Holds a visited-role reference, and its invite handler hides the parent of the GameObject passed
 * in.
 */
using UnityEngine;
using RalmeBex;

public class FamilyInvite : MonoBehaviour
{
    public Haoyoutiao visitedRole;

    void Start()
    {
    }

    private void OnInvite(GameObject go)
    {
        go.transform.parent.gameObject.SetActive(false);
    }
}
