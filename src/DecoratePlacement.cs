/*
 * Button panel for an item in placement mode. SetUp keeps the existing callback wherever it is
 * passed null. UpdateMsg shows either the check or the inactive button. Check runs its callback
 * and then destroys the panel, while cancel and back only invoke theirs. Destruction always raises
 * EnterPlacement(false) for the owning item.
 */
using UnityEngine;

public class DecoratePlacement : MonoBehaviour 
{
	public System.Action OnCheck;
	public System.Action OnCancel;
	public System.Action OnBack;

	public GameObject BtnInactive;
	public GameObject BtnCheck;

	DecorateItem m_parent;

	public void SetUp(DecorateItem parent, System.Action onCheck = null, System.Action onCancel = null, System.Action onBack = null)
	{
		m_parent = parent;

		if (onCheck != null)
			OnCheck = onCheck;
		if (onCancel != null)
			OnCancel = onCancel;
		if (onBack != null)
			OnBack = onBack;
	}

	public void UpdateMsg(bool canPlacement = true)
	{
		BtnInactive.SetActive(!canPlacement);
		BtnCheck.SetActive(canPlacement);
	}

	void OnCheckClick()
	{
		if (OnCheck != null)
			OnCheck();

		Destroy(gameObject);
	}

	void OnCancelClick()
	{
		if (OnCancel != null)
			OnCancel();
	}

	void OnBackStorageClick()
	{
		if (OnBack != null)
			OnBack();
	}

	void OnDestroy()
	{
		MarketNotifications.RaiseEnterPlacement(false, m_parent);
	}
}
