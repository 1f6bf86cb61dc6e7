/*
 * Refreshes a quest's countdown label every frame and looks the quest up by QuestId once.
 */
using UnityEngine;
using CYRINO.Dravalin.ZLocalization;

public class QuestExpirationLabel : MonoBehaviour
{
	public UILabel Label;

	public string QuestId;

	public string LocSuffix;

	private ProtoQuest Quest = null;

	private void Start()
	{
		UpdateLabel();
	}

	private void Update()
	{
		UpdateLabel();
	}

	private void UpdateLabel()
	{
		if (Label != null && !string.IsNullOrEmpty(QuestId))
		{
			if (Quest == null)
			{
				Quest = SVProtoDatabase.GetDataByTypeAndId<ProtoQuest>(QuestId);
			}
			if (Quest != null)
			{
				long currentUnix = SVTime.CurrentUnix();
				// Seconds left are clamped at zero. A positive count uses the TimerLabel text with
				// the formatted time, and zero uses TimerLabelExpired; both have LocSuffix
				// appended to the key.
				int num = Mathf.Max(0, (int)SVTime.SecondsUntil(Quest.finishBy.EvaluateOrDefault(currentUnix)));
				string text = SVTime.SecondsAsFormattedString(num, int.MaxValue, "dhms%");
				if (string.IsNullOrEmpty(text))
				{
					// An empty format result falls back to "0s".
					text = "0s";
				}
				text = text.Trim();
				if (num > 0)
				{
					object[] parms = new object[2]
					{
						"time",
						text
					};
					Label.text = ZLoc.T2("Quest", Quest.id + "_TimerLabel" + LocSuffix, parms);
				}
				else
				{
					Label.text = ZLoc.T2("Quest", Quest.id + "_TimerLabelExpired" + LocSuffix);
				}
			}
		}
	}
}
