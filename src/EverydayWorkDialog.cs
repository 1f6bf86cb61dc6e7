/*
 * Builds the daily task window: one cloned row per configured task, sorted and laid out by the
 * grid, plus a progress slider for points. Start may credit the skill upgrade task, then
 * subscribes to OnWorkItemDoneEvent so the slider refreshes on each completion. OnDestroy
 * unsubscribes.
 */
using UnityEngine;
public class EverydayWorkDialog : MonoBehaviour {

    public EverydayWorkUIItem WorkItemPrefab;
    public UISlider progress;

    void Start()
    {
        // RaiseWorkTaskDone enforces the task's daily times cap, so reopening the dialog adds
        // nothing once the cap is reached.
        if (CheckSkillMax())
        {          
            EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.技能升级);
        }
        // The prefab stays in the hierarchy as a hidden template, and clones are placed under its
        // parent.
        WorkItemPrefab.gameObject.SetActive(false);
        InitEverydayWork();
        UpdateWrokReward();
        EverydayWorkManager.instance.OnWorkItemDoneEvent += instance_OnWorkItemDoneEvent;
        HUDTween.RaiseTween(HUDTweenType.disperse);
    }

    bool CheckSkillMax() {       
        foreach (var item in System.Enum.GetValues(typeof(MarketSkillType)))
        {          
            // Returns false at the first skill below its max level, so true means every
            // MarketSkillType is maxed.
            if (MarketSkillManager.Instance.GetMarketSkill((int)item).level < MarketSkillManager.Instance.GetMarketSkill((int)item).maxLevel) {                
              return false;
            }
        }
  
        return true;
    }

    public void OnDestroy()
    {
        EverydayWorkManager.instance.OnWorkItemDoneEvent -= instance_OnWorkItemDoneEvent;
        // The HUD tween resets only when no other dialog is queued.
        if (DialogManager.Instance != null && !DialogManager.Instance.AnyQueuedDialogs())
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
    }

    void instance_OnWorkItemDoneEvent(EverydayWorkManager.EverydayWorkType obj)
    {
        UpdateWrokReward();
    }

    void UpdateWrokReward() {
        progress.sliderValue = EverydayWorkManager.instance.getNormalizedPoint();
    }


    void InitEverydayWork()
    {
        EverydayWorkUIItem.ResetSortIndex();
        var a = EverydayWorkManager.instance.configData;
        foreach (var item in a.Values)
        {
            // On Google builds, task id 24, which is EverydayWorkType.排行榜, gets no row.
            if (GoogleSymble.isGoogle && item.id == 24)
            {
                continue;
            }
            var go = GameObject.Instantiate(WorkItemPrefab.gameObject) as GameObject;
            go.transform.parent = WorkItemPrefab.transform.parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.gameObject.SetActive(true);
            go.GetComponent<EverydayWorkUIItem>().Init(item);
             go.GetComponent<EverydayWorkUIItem>().SortItem();
        }
        // The grid is laid out once, after every clone has been added.
        WorkItemPrefab.transform.parent.GetComponent<UIGrid>().Reposition();
    }

    public void OnClose()
    {
        SVUIManager.Instance.CloseDialog(this.gameObject);
    }    

}
