using System;
using Talnotor.DataTemplates.Battle;
using UnityEngine;
using UnityEngine.UI;

// An assist skill of BattleChoosingAssistSkillScreen: its icon and name, the use button (locked when it may not be used) and its info.
public class CSAssistSkillItem : MonoBehaviour
{
    [SerializeField]
    private CSSkillIconView skillIconView;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Button useButton;

    private SkillBattleData data;

    public event Action<CSAssistSkillItem> OnUseClick;

    public void Init(SkillBattleData skillData, bool isEnableSkillUsing)
    {
        data = skillData;
        skillIconView.Init(skillData.Id, skillData.Level, skillData.Count, SkillsSettings.ESkillGroupType.Assist, skillData.WeaponId);
        nameText.text = skillData.Name;
        useButton.interactable = isEnableSkillUsing;
    }

    public SkillBattleData GetData()
    {
        return data;
    }

    public void OnUseBtnClick()
    {
        if (OnUseClick != null)
        {
            OnUseClick(this);
        }
    }

    public void OnInfoBtnClick()
    {
        ScreensManager.ShowSkillInfoPopup(data, SkillsSettings.ESkillGroupType.Assist);
    }
}
