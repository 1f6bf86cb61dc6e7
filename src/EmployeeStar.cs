/*
 * Shows the work status of one star NPC cell: a countdown while its star work runs, then a settled
 * state. Start finds the cell's entry in EmployeeNetAssist.workStarList, and Update ticks the
 * countdown from endTimeStamp. Either the StarEndWord callback or a missing entry switches the
 * label and sprite to the settled state.
 */
using UnityEngine;
public class EmployeeStar : MonoBehaviour
{
    MarketStarNpcPanelCell cell;
    public UILabel Label;
    public UISprite sprite;
    WorkStar starWorkInfo;

   	public bool inWork;
    EmployeeBtn employeeBtn;
    void Start()
    {
        EmployeeNetAssist.StarEndWord += StarEndWord;

        cell = transform.parent.GetComponent<MarketStarNpcPanelCell>();
        // Matches on starID only, and a null workStarList would throw here.
        starWorkInfo = EmployeeNetAssist.workStarList.Find(v => v.starID == cell.starConfig.id);
        if (starWorkInfo == null)
        {
            // If no work entry exists but the NPC is unlocked, the label is left as is and inWork
            // stays false.
            if (!MarketStarNpcManager.instance.isNpcUnlocked(cell.starConfig.id))
            {
                Label.GetComponent<LanguageLocalization>().key = "xUnContract";
                sprite.SetSprite("ButtonRing_gray");
            }

        }
        else
        {
            inWork = true;
        }
    }

    void OnDestroy()
    {
        EmployeeNetAssist.StarEndWord -= StarEndWord;
    }
    void StarEndWord(WorkStar star)
    {
        // Compared by reference, so only the exact WorkStar instance found in Start matches.
        if (star == starWorkInfo)
        {
            starWorkInfo = null;
            Label.GetComponent<LanguageLocalization>().key = "xSettled";
            sprite.SetSprite("ButtonRing_green");
            inWork = false;
        }
    }

    void Update()
    {
       	if(!inWork) return;
        if (starWorkInfo != null)
        {
            // Remaining seconds; an endTimeStamp of 1090 at server time 1000 gives 90, formatted
            // for the game language.
            long t = starWorkInfo.endTimeStamp - SVTime.ServerTimeUnix();
            if(t>0){
                string countDown = SVTime.SecondsAsFormattedStringNew((int)t,GameCenter.Instance.GameLanguage);
                Label.text = countDown;
            }else{
                Label.text = LanguageConfManager.Instance.GetLanguageStrByKey("WaitWorkEnd");
            }
        }
        else
        {
            Label.GetComponent<LanguageLocalization>().key = "xSettled";
            sprite.SetSprite("ButtonRing_green");
            inWork = false;
        }
    }
}
