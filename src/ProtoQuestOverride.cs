/*
 * Carries override values for a quest and writes them onto the quest record with the same id,
 * adding a new record when none exists. While fields are filled, HandleCustomType turns expression
 * members into text. It also turns each nested task, action, reward and reward-group entry into an
 * override object and appends its text to the matching string field. Override then rebuilds the
 * expressions from that text and splits the nested strings back into override objects with
 * CreateClassArrayWithString. It copies their fields onto the quest's arrays, reusing existing
 * element objects when the count is unchanged.
 */
using System.Reflection;
public class ProtoQuestOverride : ProtoOverride
{
    public string id = string.Empty;
	public string requirements = string.Empty;
    public bool visible;
	public string spawnsFrom = string.Empty;
    public string questLine = string.Empty;
    public int durationSeconds;
	public string startAfter = string.Empty;
	public string startBy = string.Empty;
	public string finishBy = string.Empty;
	/// <summary>
	/// Like onStartActions, onCompleteActions, rewards and rewardGroups, this holds the joined text
	/// of nested overrides. Override splits it on '&gt;' back into override objects, so an empty
	/// string means no pieces.
	/// </summary>
	public string tasks = string.Empty;
	public bool showIntroDialog;
	public string introDialog = string.Empty;
	public string progressDialog = string.Empty;
	public string completeDialog = string.Empty;
	public string expiringDialog = string.Empty;
	public string expiredDialog = string.Empty;
	public string dialog = string.Empty;
	public string questIcon = string.Empty;
	public string giverIcon = string.Empty;
	public string giverName = string.Empty;
	public bool autoStart;
	public bool autoSpawn;
    public string onStartActions = string.Empty;
    public string onCompleteActions = string.Empty;
	public bool autoComplete;
    public string giverIntroAnimation = string.Empty;
    public string giverProgressAnimation = string.Empty;
    public string giverCompletionAnimation = string.Empty;
	public string completeSoundId = string.Empty;
	public string rewards = string.Empty;
	public string timerIcon = string.Empty;
	public string questLogCellBackground = string.Empty;
	public string rewardGroups = string.Empty;
	public string participationRewardGroupID = string.Empty;

    /// <summary>
    /// Each array is sized from the first matching entry list seen and reused after that. Override
    /// reads the string fields, not these arrays.
    /// </summary>
    private ProtoQuestTaskOverride[] tasksArr;
    private SVProtoActionOverride[] onStartActionsArr;
    private SVProtoActionOverride[] onCompleteActionsArr;
    private ProtoQuestRewardOverride[] rewardsArr;
    private ProtoQuestGroupOverride[] rewardGroupsArr;

	protected override void HandleCustomType(ProtoMemberEntry entry, FieldInfo fInfo)
    {
        // Entries with a null value are ignored, so the matching field keeps its earlier text.
        if (entry.mValue != null)
        {
            if(entry.mType == typeof(ProtoExpression))
            {
				// The entry name decides which quest field receives the converted expression. A
				// ProtoExpression entry under any other name is ignored.
				if (entry.mName == "requirements") {
					requirements = ProtoExpressionOverride.create ((ProtoExpression)entry.mValue).ToString ();
				}
                else if (entry.mName == "startAfter")
                {
					startAfter = ProtoExpressionOverride.create ((ProtoExpression)entry.mValue).ToString ();
                }
                else if (entry.mName == "startBy")
                {
					startBy = ProtoExpressionOverride.create ((ProtoExpression)entry.mValue).ToString ();
                }
                else if (entry.mName == "finishBy")
                {
					finishBy = ProtoExpressionOverride.create ((ProtoExpression)entry.mValue).ToString ();
                }
            }
            else if (entry.mType == typeof(ProtoQuestTask[]))
            {
                // An empty or missing sub-entry list leaves tasks unchanged.
                if (entry.mSubEntryList != null && entry.mSubEntryList.Count > 0)
                {
                    if (tasksArr == null)
                    {
                        tasksArr = new ProtoQuestTaskOverride[entry.mSubEntryList.Count];
                    }
                    for (int i = 0; i < tasksArr.Length; i++)
                    {
						// Each task's own member entries sit one level deeper. Its text is
						// appended, so tasks gathers one piece per task.
						tasksArr[i] = ProtoOverride.Create<ProtoQuestTask, ProtoQuestTaskOverride>(entry.mSubEntryList[i].mSubEntryList);
						tasks += tasksArr[i].ToString();
                    }
                }
            }
			else if (entry.mType == typeof(SVProtoAction[]))
			{
                // Both action arrays share one element type, so the entry name picks the target
                // field.
                if (entry.mName == "onStartActions")
                {
                    if (entry.mSubEntryList != null && entry.mSubEntryList.Count > 0)
                    {
                        if (onStartActionsArr == null)
                        {
                            onStartActionsArr = new SVProtoActionOverride[entry.mSubEntryList.Count];
                        }
                        for (int i = 0; i < onStartActionsArr.Length; i++)
                        {

                            // Start and completion actions are parsed the same way, each into its
                            // own private array.
                            onStartActionsArr[i] = ProtoOverride.Create<SVProtoAction, SVProtoActionOverride>(entry.mSubEntryList[i].mSubEntryList);
                            onStartActions += onStartActionsArr[i].ToString();
                        }
                    }
                }
                else if (entry.mName == "onCompleteActions")
                {
                    if (entry.mSubEntryList != null && entry.mSubEntryList.Count > 0)
                    {
                        if (onCompleteActionsArr == null)
                        {
                            onCompleteActionsArr = new SVProtoActionOverride[entry.mSubEntryList.Count];
                        }
                        for (int i = 0; i < onCompleteActionsArr.Length; i++)
                        {
                            
                            onCompleteActionsArr[i] = ProtoOverride.Create<SVProtoAction, SVProtoActionOverride>(entry.mSubEntryList[i].mSubEntryList);
                            onCompleteActions += onCompleteActionsArr[i].ToString();
                        }
                    }
                }
			}
            else if (entry.mType == typeof(ProtoQuestReward[]))
            {
                if (entry.mSubEntryList != null && entry.mSubEntryList.Count > 0)
                {
                    if (rewardsArr == null)
                    {
                        rewardsArr = new ProtoQuestRewardOverride[entry.mSubEntryList.Count];
                    }
                    for (int i = 0; i < rewardsArr.Length; i++)
                    {
                        rewardsArr[i] = ProtoOverride.Create<ProtoQuestReward, ProtoQuestRewardOverride>(entry.mSubEntryList[i].mSubEntryList);
                        rewards += rewardsArr[i].ToString();
                    }
                }
            }
            else if (entry.mType == typeof(ProtoQuestGroup[]))
            {
                if (entry.mSubEntryList != null && entry.mSubEntryList.Count > 0)
                {
                    if (rewardGroupsArr == null)
                    {
                        rewardGroupsArr = new ProtoQuestGroupOverride[entry.mSubEntryList.Count];
                    }
                    for (int i = 0; i < rewardGroupsArr.Length; i++)
                    {
                        rewardGroupsArr[i] = ProtoOverride.Create<ProtoQuestGroup, ProtoQuestGroupOverride>(entry.mSubEntryList[i].mSubEntryList);
                        rewardGroups += rewardGroupsArr[i].ToString();
                    }
                }
            }
        }
    }

	/// <summary>
	/// A quest whose id is not yet in the database is created and registered under that id before
	/// any field is written. This lets overrides add quests as well as change them.
	/// </summary>
	public override void Override(){
		ProtoQuest targetquest = SVProtoDatabase.GetDataByTypeAndId<ProtoQuest> (id);

		if (targetquest == null) {
			targetquest = new ProtoQuest ();
			SVProtoDatabase.instance.datas [id] = targetquest;
		}

		// The id is rewritten even on a found record, so the record carries the key it was looked
		// up by.
		targetquest.id = id;
		targetquest.visible = visible;

        // Each expression field gets a new ProtoExpression whose rpnStream is parsed from the
        // stored text. The previous expression object is replaced, not edited.
        targetquest.requirements = new ProtoExpression();
		// An empty requirements string still goes through ProtoExpressionOverride.create. The
		// resulting rpnStream is assigned even if it is null.
		ProtoExpressionOverride req = ProtoExpressionOverride.create (requirements);
		targetquest.requirements.rpnStream= req.rpnStream;

		targetquest.spawnsFrom = spawnsFrom;
		targetquest.questLine = questLine;
		targetquest.durationSeconds = durationSeconds;

		targetquest.startAfter = new ProtoExpression ();
		ProtoExpressionOverride sa = ProtoExpressionOverride.create (startAfter);
		targetquest.startAfter.rpnStream = sa.rpnStream;

        targetquest.startBy = new ProtoExpression();
		ProtoExpressionOverride sb = ProtoExpressionOverride.create (startBy);
		targetquest.startBy.rpnStream = sb.rpnStream;

		targetquest.finishBy = new ProtoExpression ();
		ProtoExpressionOverride fb = ProtoExpressionOverride.create (finishBy);
		targetquest.finishBy.rpnStream = fb.rpnStream;

		// This is null when tasks holds no '>', and then the quest's tasks are left untouched.
		ProtoQuestTaskOverride[] createdTasks = ProtoOverride.CreateClassArrayWithString<ProtoQuestTaskOverride>(tasks);
		if (createdTasks != null) {

			// The array is rebuilt only when the count differs; with an equal count the existing
			// task objects are updated in place. Unlike the action arrays, tasks is read without a
			// null check, so the quest must already hold a tasks array at this point.
			if (targetquest.tasks.Length != createdTasks.Length) {

				targetquest.tasks = new ProtoQuestTask[createdTasks.Length];
				for (var i = 0; i < createdTasks.Length; i++) {
					targetquest.tasks [i] = new ProtoQuestTask (null, null);
				}

			}

			// All fourteen listed task fields are copied from the parsed override, whatever the
			// existing task held.
			for (var i = 0; i < createdTasks.Length; i++) {
				targetquest.tasks [i].id = createdTasks [i].id;
				targetquest.tasks [i].quest = createdTasks [i].quest;
				targetquest.tasks [i].type = createdTasks [i].type;
				targetquest.tasks [i].subtype = createdTasks [i].subtype;
				targetquest.tasks [i].param = createdTasks [i].param;
				targetquest.tasks [i].param2 = createdTasks [i].param2;
				targetquest.tasks [i].amount = createdTasks [i].amount;
				targetquest.tasks [i].history = createdTasks [i].history;
				targetquest.tasks [i].icon = createdTasks [i].icon;
				targetquest.tasks [i].shortcutName = createdTasks [i].shortcutName;
				targetquest.tasks [i].shortcut = createdTasks [i].shortcut;
				targetquest.tasks [i].hardCash = createdTasks [i].hardCash;
				targetquest.tasks [i].sale = createdTasks [i].sale;
				targetquest.tasks [i].softCash = createdTasks [i].softCash;
            }

		}

		targetquest.showIntroDialog = showIntroDialog;
		targetquest.introDialog = introDialog;
		targetquest.progressDialog = progressDialog;
		targetquest.completeDialog = completeDialog;
		targetquest.expiringDialog = expiringDialog;
		targetquest.expiredDialog = expiredDialog;
		targetquest.dialog = dialog;
		targetquest.questIcon = questIcon;
		targetquest.giverIcon = giverIcon;
		targetquest.giverName = giverName;

		targetquest.autoStart = autoStart;
		targetquest.autoSpawn = autoSpawn;

		// With no pieces, the quest keeps its start actions. Otherwise a new array is made when
		// the quest has none or the count differs, and existing SVProtoAction objects are reused
		// when the count matches.
		SVProtoActionOverride[] createdOnStartActions = ProtoOverride.CreateClassArrayWithString<SVProtoActionOverride> (onStartActions);
		if (createdOnStartActions != null) {

			if (targetquest.onStartActions == null || targetquest.onStartActions.Length != createdOnStartActions.Length) {
				targetquest.onStartActions = new SVProtoAction[createdOnStartActions.Length];
				for (var i = 0; i < createdOnStartActions.Length; i++) {
					targetquest.onStartActions [i] = new SVProtoAction ();
				}
			}

			// Copies the action type, the blocking flag, the expression and all six parameters.
			for (var i = 0; i < createdOnStartActions.Length; i++) {
				targetquest.onStartActions [i].actionType = createdOnStartActions [i].actionType;
				targetquest.onStartActions [i].nonBlocking = createdOnStartActions [i].nonBlocking;
				targetquest.onStartActions [i].expression = createdOnStartActions [i].expression;
				targetquest.onStartActions [i].param1 = createdOnStartActions [i].param1;
				targetquest.onStartActions [i].param2 = createdOnStartActions [i].param2;
				targetquest.onStartActions [i].param3 = createdOnStartActions [i].param3;
				targetquest.onStartActions [i].param4 = createdOnStartActions [i].param4;
				targetquest.onStartActions [i].param5 = createdOnStartActions [i].param5;
				targetquest.onStartActions [i].param6 = createdOnStartActions [i].param6;
			}

		}

		SVProtoActionOverride[] createdOnCompleteActions = ProtoOverride.CreateClassArrayWithString<SVProtoActionOverride> (onCompleteActions);
        // Clearing first makes the check below always true, so a fresh action array is built every
        // time. An onCompleteActions string with no '>' therefore leaves the quest with null
        // completion actions instead of its previous ones.
        targetquest.onCompleteActions = null;
		if (createdOnCompleteActions != null) {

			if (targetquest.onCompleteActions == null || targetquest.onCompleteActions.Length < createdOnCompleteActions.Length) {
				targetquest.onCompleteActions = new SVProtoAction[createdOnCompleteActions.Length];
				for (var i = 0; i < createdOnCompleteActions.Length; i++) {
					targetquest.onCompleteActions [i] = new SVProtoAction ();
				}
			}

			for (var i = 0; i < createdOnCompleteActions.Length; i++) {
				targetquest.onCompleteActions [i].actionType = createdOnCompleteActions [i].actionType;
				targetquest.onCompleteActions [i].nonBlocking = createdOnCompleteActions [i].nonBlocking;
				targetquest.onCompleteActions [i].expression = createdOnCompleteActions [i].expression;
				targetquest.onCompleteActions [i].param1 = createdOnCompleteActions [i].param1;
				targetquest.onCompleteActions [i].param2 = createdOnCompleteActions [i].param2;
				targetquest.onCompleteActions [i].param3 = createdOnCompleteActions [i].param3;
				targetquest.onCompleteActions [i].param4 = createdOnCompleteActions [i].param4;
				targetquest.onCompleteActions [i].param5 = createdOnCompleteActions [i].param5;
				targetquest.onCompleteActions [i].param6 = createdOnCompleteActions [i].param6;
			}

		}

		// Plain values are copied straight across, including empty strings.
		targetquest.autoComplete = autoComplete;
        targetquest.giverIntroAnimation = giverIntroAnimation;
        targetquest.giverProgressAnimation = giverProgressAnimation;
        targetquest.giverCompletionAnimation = giverCompletionAnimation;
		targetquest.completeSoundId = completeSoundId;
		targetquest.timerIcon = timerIcon;
		targetquest.questLogCellBackground = questLogCellBackground;
		targetquest.participationRewardGroupID = participationRewardGroupID;

		ProtoQuestRewardOverride[] createdRewards = ProtoOverride.CreateClassArrayWithString<ProtoQuestRewardOverride> (rewards);
		if (createdRewards != null) {

			// As with tasks, rewards must already be an array here. The count decides whether
			// reward objects are rebuilt or updated in place. Item, amount, marketItem and groupId
			// are the fields copied.
			if (targetquest.rewards.Length != createdRewards.Length) {

				targetquest.rewards = new ProtoQuestReward[createdRewards.Length];
				for (var i = 0; i < createdRewards.Length; i++) {
					targetquest.rewards [i] = new ProtoQuestReward ();
				}

			}

			for (var i = 0; i < createdRewards.Length; i++) {
				targetquest.rewards [i].item = createdRewards [i].item;
				targetquest.rewards [i].amount = createdRewards [i].amount;
				targetquest.rewards [i].marketItem = createdRewards [i].marketItem;
                targetquest.rewards[i].groupId = createdRewards[i].groupId;
			}

		} else {
			// No parsed rewards gives an empty array, never null. Tasks and start actions are
			// instead left as they were.
			targetquest.rewards = new ProtoQuestReward[0];
		}

		// Reward groups are left unchanged when the string holds no pieces.
		ProtoQuestGroupOverride[] createdRewardsGroups = ProtoOverride.CreateClassArrayWithString<ProtoQuestGroupOverride> (rewardGroups);
		if (createdRewardsGroups != null) {

			// rewardGroups is also read without a null check.
			if (targetquest.rewardGroups.Length != createdRewardsGroups.Length) {
				targetquest.rewardGroups = new ProtoQuestGroup[createdRewardsGroups.Length];
					for (var i = 0; i < createdRewardsGroups.Length; i++) {
						targetquest.rewardGroups [i] = new ProtoQuestGroup ();
					}
				}
                
            // Copying uses the parsed count, so an existing array of the same length is updated
            // element by element through id, icon, locKey and shortKey.
            for (var i = 0; i < createdRewardsGroups.Length; i++)
            {
                targetquest.rewardGroups[i].id = createdRewardsGroups[i].id;
                targetquest.rewardGroups[i].icon = createdRewardsGroups[i].icon;
                targetquest.rewardGroups[i].locKey = createdRewardsGroups[i].locKey;
                targetquest.rewardGroups[i].shortKey = createdRewardsGroups[i].shortKey;
            }
        }
	}
}
