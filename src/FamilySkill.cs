/*
 * Shows a family skill as unlocked or locked for a given family level. When it is unlocked, it
 * passes the skill's feature, unlock level and value to the family info manager.
 */
using UnityEngine;

public class FamilySkill : MonoBehaviour
{
    [CNName("技能解锁等级")]
    public SkillOpenLevel level;

    [CNName("技能类别")]
    public RalmeBex.SkillFeature feature;

    [CNName("技能作用值")]
    public int Accer_or_Add_value; 

    public GameObject skillOpen;

    public GameObject skillClose;

	void Start () {
	
	}

    public void SetUp(int curLevel)
    {
        if (skillOpen != null)
        {
            // A level equal to the unlock level counts as open, and the two conditions are
            // complementary, so only one object shows.
            skillOpen.SetActive(curLevel >=(int)level);
        }

        if (skillClose != null)
        {
            skillClose.SetActive(curLevel < (int)level);
        }

        if (skillOpen.activeSelf)
        {
            LTComm.Singleton<RalmeBex.FamilyInfoMgr>.Instance.RefreshMateAddition(feature, (int)level, Accer_or_Add_value);
        }
    }
}
