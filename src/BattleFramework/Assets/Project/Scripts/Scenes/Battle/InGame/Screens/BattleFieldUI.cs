using Talnotor.DataTemplates.Battle;
using UnityEngine;

public class BattleFieldUI : IngameScreen
{
    public enum EBattleSkillsCcategory
    {
        Unknown,
        Assist
    }

    [SerializeField]
    private BattleChoosingActionPanel choosingActionPanel;

    public BattleChoosingActionPanel ChoosingActionPanel
    {
        get { return choosingActionPanel; }
    }

    public void ResetSkillView()
    {
    }

    public void StartBattleTimer(float time)
    {
    }

    public void HideBattleTimer()
    {
    }

    public void SetDescription(string description)
    {
    }

    public void ShowBattleChoosingActionPanel()
    {
    }

    public void HideBattleChoosingActionPanel()
    {
    }

    public void OnChoosingSkillScreenOpened(EBattleSkillsCcategory category)
    {
    }

    public void SelectAssistSkill(SkillBattleData skill)
    {
    }
}
