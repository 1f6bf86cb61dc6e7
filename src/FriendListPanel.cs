/*
 * An empty MonoBehaviour with no fields or methods.
 */
using HTTP;
using LTComm;
using UnityEngine;

public class FriendListPanel : MonoBehaviour 
{
	
}
