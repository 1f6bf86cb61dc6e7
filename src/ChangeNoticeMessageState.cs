/*
 * At Start, creates one notice tip from the prefab, resets its local position, rotation and scale,
 * and points its follow component at this object; the instance is also exposed statically.
 */
using UnityEngine;

public class ChangeNoticeMessageState : MonoBehaviour
{
	public static ChangeNoticeMessageState instance;

	public GameObject NoticeMessageTipPrefab;
	
	private GameObject NoticeMessageTip;

	void Start ()
	{
		instance = this;
		NoticeMessageTip = (GameObject)Instantiate(NoticeMessageTipPrefab);
		NoticeMessageTip.transform.name = "NoticeMessageTip";
		NoticeMessageTip.transform.localPosition = Vector3.zero;
		NoticeMessageTip.transform.localEulerAngles = Vector3.zero;
		NoticeMessageTip.transform.localScale = Vector3.one;
		NoticeMessageTip.GetComponent<SVUIFollowTarget>().Target = transform;
	}
}
