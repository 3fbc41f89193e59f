using System;
using Talnotor.DataTemplates.Battle;
using UnityEngine;

// Shell: an assist skill of BattleChoosingAssistSkillScreen with its use button.
public class CSAssistSkillItem : MonoBehaviour
{
    private SkillBattleData data;

    public event Action<CSAssistSkillItem> OnUseClick;

    public void Init(SkillBattleData skillData, bool isEnableSkillUsing)
    {
        data = skillData;
    }

    public SkillBattleData GetData()
    {
        return data;
    }
}
