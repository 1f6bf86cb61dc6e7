/*
 * Fills the detail popup for one daily task. It builds localization keys from the task id, shows
 * done and total counts and earned and possible points, and chooses an icon by the current
 * language.
 */
using UnityEngine;

public class EverydayWorkDetailDiaog : MonoBehaviour
{
    public static EverydayWorkDetailDiaog instance;

    public UILabel title;
    public UILabel descDetail;
    public UILabel times;
    public UILabel points;
    public UISprite icon;

    public string timesFormat = "{0}/{1}";
    public string pointsFormat = "{0}/{1}";

    public void Awake(){
		instance = this;
	}


    public void Init(EverydayWorkItem item){
    	title.GetComponent<LanguageLocalization>().key = "EveryDayWorkItem_"+item.id;
        descDetail.GetComponent<LanguageLocalization>().key = "EveryDayWorkDesc_"+item.id;
        times.text = string.Format(timesFormat, EverydayWorkManager.instance.getTaskDoneTimes(item.id), item.times);
        // Points are counts times the per-task point, so 2 of 5 done at 10 points each shows
        // 20/50.
        points.text = string.Format(pointsFormat, EverydayWorkManager.instance.getTaskDoneTimes(item.id) * item.point, item.times * item.point);
        if (LanguageMgr.Instance.CurLanguageType == SystemLanguage.Chinese)
        {
            var tmpAtlas = SVUIManager.Instance.GetAtlasForSpriteName(item.icon);
            // The atlas is swapped only when one holding the sprite is found; otherwise the
            // current atlas is kept.
            if (tmpAtlas != null)
                icon.atlas = tmpAtlas;
            icon.spriteName = item.icon;
        }
        else {
            var tmpAtlas = SVUIManager.Instance.GetAtlasForSpriteName(item.icon_En);
            if (tmpAtlas != null)
                icon.atlas = tmpAtlas;
            icon.spriteName = item.icon_En;
        }

    }
}
