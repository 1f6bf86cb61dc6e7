/*
 * Drives a quest indicator. On every quest event it records the lowest SVQuestEventType among the
 * visible quests, and Update swaps the icon animation to match. A change first rolls the indicator
 * in and swaps the icon once RolledIn reports that the roll-in is finished. It then rolls out
 * again, and RolledOut starts the doinker animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestDoinker : MonoBehaviour
{
	public string RollInAnimationName = "QuestRollIn";

	public string NewAnimationName = "QuestNew";

	public string CompleteAnimationName = "QuestComplete";

	public string ProgressAnimationName = "QuestProgress";

	public string DoinkerAnimationName = "QuestDoinker";

	public string RollOutAnimationName = "QuestRollOut";

	public Animation RollOut;

	public Animation Icons;

	private SVQuestEventType _event = SVQuestEventType.Unknown;

	private SVQuestEventType _newEvent = SVQuestEventType.Unknown;

	private bool _rolledOut = false;

	private bool _rolledOutTarget = false;

	private string _animName = null;

	public void Dismiss()
	{
		_newEvent = SVQuestEventType.Unknown;
	}

	private void OnDestroy()
	{
		SVEngineNotifications.QuestEvent -= OnQuestEvent;
	}

	private void OnQuestEvent(string questId, SVQuestEventType eventType)
	{
		SVQuestManager instance = SVQuestManager.Instance;
		if (instance != null)
		{
			List<ProtoQuest> visibleQuests = instance.GetVisibleQuests();
			SODictionary<SVQuestEventType> questEvents = instance.GetQuestEvents();
			_newEvent = SVQuestEventType.Unknown;
			foreach (ProtoQuest item in visibleQuests)
			{
				SVQuestEventType value;
				if (!questEvents.TryGetValue(item.id, out value))
				{
					value = SVQuestEventType.Unknown;
				}
				// Quests missing from the event table count as Unknown, and the smallest enum
				// value across the visible quests wins.
				if (value < _newEvent)
				{
					_newEvent = value;
				}
			}
		}
	}

	private void RolledIn()
	{
		if (!_rolledOutTarget)
		{
			_rolledOut = false;
		}
	}

	private void RolledOut()
	{
		if (_rolledOutTarget)
		{
			_rolledOut = true;
			RollOut.Play(DoinkerAnimationName);
		}
	}

	private void Start()
	{
		SVEngineNotifications.QuestEvent += OnQuestEvent;
	}

	private void Update()
	{
		string text = _animName;
		if (_event != _newEvent)
		{
			switch (_newEvent)
			{
			case SVQuestEventType.Available:
				text = NewAnimationName;
				break;
			case SVQuestEventType.Completable:
				text = CompleteAnimationName;
				break;
			case SVQuestEventType.Progress:
				text = ProgressAnimationName;
				break;
			case SVQuestEventType.Dismissed:
				text = null;
				break;
			case SVQuestEventType.Unknown:
				text = null;
				break;
			}
		}
		if (text == string.Empty)
		{
			text = null;
		}
		// flag is true when the shown icon already matches the target, which calls for rolling
		// out; a pending change calls for rolling in first.
		bool flag = _animName != null && _animName == text;
		if (_rolledOutTarget != flag)
		{
			// _rolledOut is set to the opposite of the new target, so the target counts as reached
			// only once RolledIn or RolledOut flips it.
			_rolledOut = !flag;
			_rolledOutTarget = flag;
			RollOut.Play((!_rolledOutTarget) ? RollInAnimationName : RollOutAnimationName);
		}
		if (_rolledOut == _rolledOutTarget && !_rolledOut)
		{
			if (text != _animName && text != null && text != string.Empty && Icons != null)
			{
				Icons.CrossFade(text, 0.5f);
			}
			_animName = text;
			_event = _newEvent;
		}
	}
}
