/*
 * Renders one market skill row (icon, name, level, effect texts and upgrade cost) and handles its
 * level-up button. SetUp stores the skill and an optional chat message. With a message, the row
 * shows another player's levels parsed from that message and hides the upgrade button; otherwise
 * it shows the local level. OnLevelUp checks currencies, spends the first cost item, raises the
 * level through MarketSkill.level, reports missions and raises OnLevelUpEvt. The row's own Start
 * subscription to that event makes it redraw through UpdateMsg.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MarketSkillItem : MonoBehaviour
{
    private MarketSkill m_MarketSkill;
    private MarketSkillPanel m_Parent;
    private List<MarketSkillAddition> m_SkillAdditionList;
    /// <summary>
    /// Stays -1 until UpdateMsg runs. After that it holds the level on display, which is the other
    /// player's level when chatMsgData is set.
    /// </summary>
    private int skillLevel = -1;

    public UISprite iconSprite;
    public UILabel levelLabel;
    public UILabel[] arrEffectDescLabel;
    public UILabel[] arrEffectValueLabel;
    public UISprite costSprite;
    public UILabel costLabel;
    public UILabel nameLable;
    public GameObject BtnLevelUp;
    public GameObject Yimanji;
    public GameObject Shengji;
    public GameObject levelUpbtn;
    public GameObject shegnjiLbl;
    /// <summary>
    /// Start adds OnLevelUpEvtCallback and OnDestroy removes it, so a raise from OnLevelUp reaches
    /// this row's own redraw.
    /// </summary>
    public Action<MarketSkill> OnLevelUpEvt;
    private ChatMsgData chatMsgData;  

    public ParticleSystem ParticleEffect;
    public AudioClip soundLvUp;

    void Start()
    {
        OnLevelUpEvt += OnLevelUpEvtCallback;
    }

    void OnDestroy()
    {
        OnLevelUpEvt -= OnLevelUpEvtCallback;
    }   

    /// <summary>
    /// A null item returns early and leaves the row unfilled. chatMsgData defaults to null, which
    /// selects the local player's view.
    /// </summary>
    public void SetUp(MarketSkill item, MarketSkillPanel parent,ChatMsgData chatMsgData = null)
    {
        if (item == null)
        {
            return;
        }

        m_MarketSkill = item;        
        m_Parent = parent;
        this.chatMsgData = chatMsgData;

        UpdateMsg();

    }

    /// <summary>
    /// Rebuilds every display field from skillLevel. The additions for (id, level) drive the effect
    /// labels, so both label arrays need at least as many entries as that list. The list also needs
    /// at least one entry, because its first entry supplies the cost.
    /// </summary>
    void UpdateMsg()
    {
        if(chatMsgData == null)
        {
            skillLevel = m_MarketSkill.level;
        }
        else
        {
            // The level comes from an underscore-joined string in the format written by
            // MarketSkillManager.GetSkillData. For example, "2_0_5_1" with skill id 2 gives level
            // 5. Any part count other than four shows level 0.
            string skillLevelStr = chatMsgData.skillLevel;
            string[] skillLevelArr = skillLevelStr.Split('_');
            if (skillLevelArr != null && skillLevelArr.Length == 4)
            {
                skillLevel = Convert.ToInt32(skillLevelArr[m_MarketSkill.id]);                  
            }
            else
            {
                skillLevel = 0;
            }
        }

        m_SkillAdditionList = MarketSkillManager.Instance.GetMarketSkillAdditionList(this.m_MarketSkill.id, skillLevel);

        iconSprite.SetSprite(m_MarketSkill.icon);
        nameLable.text = LanguageConfManager.Instance.GetLanguageStrByKey("MarketSkillName_" + m_MarketSkill.id);
        levelLabel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZLevel"), skillLevel);

        for (int i = 0;i < m_SkillAdditionList.Count; i++)
        {
            this.arrEffectDescLabel[i].text = LanguageConfManager.Instance.GetLanguageStrByKey("SkillAdditionDesc_" + this.m_SkillAdditionList[i].id);

            // At level 0 the value field is treated as a language key and localized; above 0 it is
            // shown as stored.
            if(skillLevel > 0)
            {
                arrEffectValueLabel[i].text = this.m_SkillAdditionList[i].value;
            }
            else
            {
                arrEffectValueLabel[i].text = LanguageConfManager.Instance.GetLanguageStrByKey(this.m_SkillAdditionList[i].value);
            }

        }

        // The cost shown is the first cost item of the current level's first addition. A key of
        // "coin" picks one sprite; any other key picks the other.
        List<Currency.Item> costItems = m_SkillAdditionList[0].costItems;
        costSprite.spriteName = costItems[0].key.Equals("coin") ? "jinbi" : "zuanshi";
        costSprite.atlas = SVUIManager.Instance.GetAtlasForSpriteName(costSprite.spriteName);
        costLabel.text = costItems[0].amount.ToString();
       
        //满级
        Yimanji.SetActive(skillLevel.Equals(m_MarketSkill.maxLevel));
        // The three upgrade objects are the inverse of Yimanji, so the max-level state and the
        // upgrade state never show together.
        Shengji.SetActive(!skillLevel.Equals(m_MarketSkill.maxLevel));
        levelUpbtn.SetActive(!skillLevel.Equals(m_MarketSkill.maxLevel));
        shegnjiLbl.SetActive(!skillLevel.Equals(m_MarketSkill.maxLevel));
        // Naming the button by skill id gives each row's button a distinct object name.
        BtnLevelUp.name = "Btn_Levelup_" + m_MarketSkill.id;
                                  
        // Other players' skills can't be upgraded from this row, so the button is hidden in chat
        // mode.
        if (chatMsgData == null)
        {
            BtnLevelUp.SetActive(true);
        }
        else
        {
            BtnLevelUp.SetActive(false);
        }  
    }

    /// <summary>
    /// Does nothing in chat mode. In both upgrade paths the level is raised before
    /// OnSetMissionProcess and OnLevelUpEvt, so both see the new level.
    /// </summary>
    void OnLevelUp()
    {
        if (chatMsgData != null)
            return;

        // This branch skips the currency and max-level checks and saves nothing.
        if(FTUEManager.IsOnRails()){
           //强制引导时直接升级，不要扣钱 
           m_MarketSkill.level++;
			OnSetMissionProcess(m_MarketSkill);
			if (OnLevelUpEvt != null)
            	OnLevelUpEvt(m_MarketSkill);

			MarketSkillManager.RaiseSkillUpGrade();
			PlayEffect();

			return;
        }
        // The next level's cost comes from the current level's first addition.
        MarketSkillAddition skillAdditon = MarketSkillManager.Instance.GetMarketSkillAdditionList(this.m_MarketSkill.id, m_MarketSkill.level)[0];
        List<Currency.Item> needItems = skillAdditon.costItems;
        // A second cost item is only a threshold: its count must reach the amount, but it is never
        // removed. For example, an amount of 10 with 7 owned shows the insufficient toast and
        // stops.
        if(needItems != null && needItems.Count > 1)
        {
            if (InventoryHelper.Currency.GetCount(needItems[1].key) < needItems[1].amount)
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("PraiseLevelInsufficient"),1.5f, false);
                return;
            }
        }

        // This check comes after the second-item check, so a maxed skill that also lacks that item
        // shows the insufficient toast, not the max toast.
        if(m_MarketSkill.level == m_MarketSkill.maxLevel)
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("HSkillGotMaxum"), 1.5f, false);
            return;
        }

        // Only the first cost item is spent. The daily task and the currency total are recorded
        // before the level changes.
        if (InventoryHelper.Currency.GetCount(needItems[0].key) >= needItems[0].amount)
        {
            //日常任务：技能升级
            EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.技能升级);
            InventoryHelper.Currency.Remove(needItems[0].key, needItems[0].amount, "MarketSkillLevelUp");
            //增加升级技能货币总额
            LTComm.Singleton<SuperMarketMgr>.Instance.CountForSkill(needItems[0].key, needItems[0].amount);
            m_MarketSkill.level++;

            OnSetMissionProcess(m_MarketSkill);
            if (OnLevelUpEvt != null)
            OnLevelUpEvt(m_MarketSkill);
           
            MarketSkillManager.RaiseSkillUpGrade();

            //技能提升贸易额(取决于等级)
            if (skillAdditon.type.Equals(3))
            {                
                // This is read after the increment, so it is the new level's first addition. Its
                // rate replaces SkillAddStockCount, and only for type 3.
                MarketSkillAddition skillAdditonOfNextLevel = MarketSkillManager.Instance.GetMarketSkillAdditionList(this.m_MarketSkill.id, m_MarketSkill.level)[0];
                if (skillAdditonOfNextLevel != null)
                {
                    LTComm.Singleton<SuperMarketMgr>.Instance.SkillAddStockCount = skillAdditonOfNextLevel.rate;
                    SVGameManager.Instance.SaveUserBlob(true, false);
                }


            }
            // Sound and particles play after a paid upgrade; the guided branch plays them too.
            PlayEffect();

            SVGameManager.Instance.SaveUserBlob(true, false);//保存下
        }
        else
        {
            // notify not enough money
            SVEngineNotifications.RaiseNeedMorePremiumCurrency("", "", needItems[0].amount, null, false, needItems[0].key);
        }
    }

    /// <summary>
    /// Maps skill ids 0 to 3 onto mission ids 14 to 17 and reports the new level. Other ids are
    /// ignored. MarketSkillManager.InitMissionAchievement uses the same mapping.
    /// </summary>
    private void OnSetMissionProcess(MarketSkill ms)
    {
        if (ms.id == 0)
        {
            MarketMissionManager.instance.OnMissionSkillLevelUp(14, ms.level);
        }
        else if(ms.id == 1)
        {
            MarketMissionManager.instance.OnMissionSkillLevelUp(15, ms.level);
        }
        else if(ms.id == 2)
        {
            MarketMissionManager.instance.OnMissionSkillLevelUp(16, ms.level);
        }
        else if(ms.id ==  3)
        {
            MarketMissionManager.instance.OnMissionSkillLevelUp(17, ms.level);
        }
    }

    /// <summary>
    /// Compares by reference, so only a row holding the same MarketSkill instance redraws.
    /// </summary>
    private void OnLevelUpEvtCallback(MarketSkill marketSkill)
    {
        if (marketSkill == this.m_MarketSkill)
        {
            UpdateMsg();
        }
    }
    
    /// <summary>
    /// The sound always plays. The particles play only when assigned, and the true argument also
    /// plays child systems.
    /// </summary>
    private void PlayEffect()
    {
        NGUITools.PlaySound(soundLvUp);
        if (ParticleEffect != null)
        {
            ParticleEffect.Play(true);
        }
    }
    
}
