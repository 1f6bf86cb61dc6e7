/*
 * Confirmation dialog for placing several copies of a decoration. Init with a null conf does
 * nothing. OK and Cancel each invoke their optional callback and then close the dialog through
 * SVUIManager, while Close only closes it.
 */
using UnityEngine;

public class MarketDecorateConfirm : MonoBehaviour 
{
	MarketDecorateConf marketDecorateConf;
	int decorateAmount;
	DecorateConfirm confirmEnum;

	public UILabel lblTitle;
	public UILabel lblConfirmDesc;
	public UILabel lblCost;
	public UILabel lblButtonOk;
	public UILabel lblButtonCancel;

	public UISprite spriteSample;
	public UISprite spriteCost;

	public System.Action actionOk;
	public System.Action actionCancel;

	public void Init(MarketDecorateConf conf, DecorateConfirm confirmEnum, int amount, System.Action actOk = null, System.Action actCancel = null)
	{
		if (conf != null)
		{
			marketDecorateConf = conf;
			decorateAmount = amount;
			actionOk = actOk;
			actionCancel = actCancel;
			this.confirmEnum = confirmEnum;

			UpdateMsg();
		}
	}

	void UpdateMsg()
	{
		lblConfirmDesc.text = string.Format("要一次设置{0}个[{1}]吗?", decorateAmount, marketDecorateConf.name);
		// Total cost is unit cost times amount. For example, a unit cost of 5 with an amount of 12
		// shows 60.
		lblCost.text = (marketDecorateConf.cost.amount * decorateAmount).ToString();
		spriteSample.spriteName = marketDecorateConf.icon;

		// Button captions are set only for FullFloor. The other cases change only the title and
		// keep the captions already on the labels.
		switch (confirmEnum)
		{
			case DecorateConfirm.FullFloor:
				lblTitle.text = "一次设置所有地板";
				lblButtonOk.text = "是";
				lblButtonCancel.text = "否";
				break;
			case DecorateConfirm.FullWall:
				lblTitle.text = "一次设置所有墙";
				break;
			case DecorateConfirm.Other:
				lblTitle.text = "其它";
				break;
			default:
				break;
		}
	}

	void OnOkClick()
	{
		if (actionOk != null)
			actionOk();

		Destroy();
	}

	void OnCancelClick()
	{
		if (actionCancel != null)
			actionCancel();

		Destroy();
	}

	void OnCloseClick()
	{
		Destroy();
	}

	public void Destroy()
	{
		SVUIManager.Instance.CloseDialog(gameObject);
	}
}
