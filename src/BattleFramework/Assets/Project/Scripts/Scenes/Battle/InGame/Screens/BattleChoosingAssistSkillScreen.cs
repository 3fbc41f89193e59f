/*
 * Lists the current robot's active-defence and spell skills as tappable items in a scroll view and
 * marks each as usable or not. Tapping an item passes its data to the battle HUD and closes the
 * screen. Init looks the robot up among our robots first, then among the opponent's. InitItems
 * reuses existing item objects before creating or destroying any.
 */
using Talnotor.DataTemplates.Battle;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleChoosingAssistSkillScreen : IngameScreen
{
    [SerializeField]
    private GameObject skillItemPrefab;

    [SerializeField]
    private ScrollRect scrollRect;

    private RobotBattleData robotData;

    private List<CSAssistSkillItem> itemsList = new List<CSAssistSkillItem>();

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
	{
		
	}

    public override void AfterShow()
    {
        ScreensManager.Instance.BattleFieldHUD.OnChoosingSkillScreenOpened(BattleFieldUI.EBattleSkillsCcategory.Assist);
    }


    public override void Init()
    {
        string robotId = BattleController.Instance.CurrentRobotId;
        robotData = BattleFieldManager.Instance.GetOurRobotData(robotId);
        // if this is not our robot - get opponent robot data
        if (robotData == null)
        {
            robotData = BattleFieldManager.Instance.GetOpponentRobotData(robotId);
        }

        InitItems(new List<SkillBattleData>(robotData.Skills.Values));
    }

    private void InitItems(List<SkillBattleData> dataList)
    {
        int i = 0;
        int countSpell = BattleController.Instance.CurrentBattleData.CountSpell;

        for (int j = 0; j < dataList.Count; j++)
        {
            // Only active-defence and spell skills are listed, and spells are skipped entirely
            // when the battle's CountSpell is 0.
            if (dataList[j].SkillType != ESkillType.activeDefence
                && dataList[j].SkillType != ESkillType.spell)
                continue;

            if (dataList[j].SkillType == ESkillType.spell)
            {
                if (countSpell == 0)
                    continue;
            }

            // A listed skill is usable when the battle data allows it and, for spells only, when
            // robotData.IsSplDisable is false.
            bool isEnableSkillUsing = BattleController.Instance.CurrentBattleData.IsEnableSkill(dataList[j])
                && (dataList[j].SkillType != ESkillType.spell || !robotData.IsSplDisable);

            // i counts the items shown so far: items 0..i-1 are re-initialised in place, and new
            // ones are created only past the current list length.
            if (i < itemsList.Count)
            {
                itemsList[i].Init(dataList[j], isEnableSkillUsing);
            }
            else
            {
                var skillItem = AddItem();
                skillItem.Init(dataList[j], isEnableSkillUsing);
            }
            i++;
        }

        // With 5 old items and 3 matching skills, items 3 and 4 are destroyed and removed from the
        // list.
        if (itemsList.Count > i)
        {
            for (int j = i; j < itemsList.Count; j++)
            {
                Destroy(itemsList[j].gameObject);
            }
            itemsList.RemoveRange(i, itemsList.Count - i);
        }
    }


    private CSAssistSkillItem AddItem()
    {
        var skillItem = GameObject.Instantiate(skillItemPrefab, scrollRect.content, false).GetComponent<CSAssistSkillItem>();
        skillItem.gameObject.transform.SetParent(scrollRect.content);
        skillItem.gameObject.transform.localScale = Vector3.one;
        // Subscribed once per created item; reused items keep the subscription they already have.
        skillItem.OnUseClick += OnSkillUse;
        itemsList.Add(skillItem);
        return skillItem;
    }

    private void OnSkillUse(CSAssistSkillItem skillItem)
    {
        ScreensManager.Instance.BattleFieldHUD.SelectAssistSkill(skillItem.GetData());
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        GoBack();
    }

    public override void GoBack()
    {
        robotData = null;
        base.GoBack();
    }
}
