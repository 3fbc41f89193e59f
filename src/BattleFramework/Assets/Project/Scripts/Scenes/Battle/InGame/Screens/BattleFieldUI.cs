/*
 * Battle screen that drives the choice of an action for the current robot and shows what was
 * picked. Button handlers write the chosen attack, assist skill or instant power-up into
 * BattleController, fill the selected-skill panel through ShowSelectedSkill and then ask
 * BattleFieldManager to show targets. ResetSkillView together with the controller's ResetSkill
 * clears the choice before a new category is opened or a turn is skipped. The timer, description
 * text and action panel are shown and hidden on calls from outside.
 */
using System;
using System.Linq;
using Talnotor.DataTemplates.Battle;
using UnityEngine;
using UnityEngine.UI;

public class BattleFieldUI : IngameScreen
{
    /// <summary>
    /// Tells the selected-skill panel which kind of action it shows; Unknown is set when the view
    /// is reset.
    /// </summary>
    public enum EBattleSkillsCcategory
    {
        Unknown,
        Assist,
        Attack,
        InstantPowerUp
    }

    [SerializeField]
    private BattleChoosingActionPanel choosingActionPanel;
    [SerializeField]
    private BattleTimer battleTimer;
    [SerializeField]
    private BattleSelectedSkillPanel selectedSkillPanel;
    [SerializeField]
    private Text selectedSkillText;
    [SerializeField]
    private Text descriptionText;

    /// <summary>
    /// Lets callers lock single actions through the panel's Lock methods.
    /// </summary>
    public BattleChoosingActionPanel ChoosingActionPanel
    {
        get { return choosingActionPanel; }
    }

    /// <summary>
    /// The panel is set to Unknown and None before hiding, so a later Show starts from an empty
    /// view.
    /// </summary>
    public void ResetSkillView()
    {
        selectedSkillPanel.SetupActionType(EBattleSkillsCcategory.Unknown);
        selectedSkillPanel.SetupSkill(ESkillTreeNodeId.None);
        selectedSkillText.text = string.Empty;
        selectedSkillPanel.Hide();
    }

    public void StartBattleTimer(float time)
    {
        battleTimer.Show();
        battleTimer.StartTimer(time);
    }

    public void HideBattleTimer()
    {
        battleTimer.Hide();
    }

    public void SetDescription(string description)
    {
        descriptionText.text = description;
    }

    public void ShowBattleChoosingActionPanel()
    {
        choosingActionPanel.gameObject.SetActive(true);
    }

    public void HideBattleChoosingActionPanel()
    {
        choosingActionPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears both the controller's choice and the view first, so an earlier pick does not linger
    /// while the category screen is open.
    /// </summary>
    public void OnChoosingSkillScreenOpened(EBattleSkillsCcategory category)
    {
        BattleController.Instance.ResetSkill();
        ResetSkillView();
        selectedSkillPanel.Show();
        selectedSkillPanel.SetupActionType(category);
    }

    /// <summary>
    /// The skill is stored before targets are shown; an id that is not an ESkillTreeNodeId shows as
    /// None.
    /// </summary>
    public void SelectAssistSkill(SkillBattleData skill)
    {
        BattleController.Instance.CurAssistSkill = skill;
        ShowSelectedSkill(EBattleSkillsCcategory.Assist, skill.Name);
        selectedSkillPanel.SetupSkill(ParseId(skill.Id, ESkillTreeNodeId.None));
        BattleFieldManager.Instance.ShowTargets();
    }

    public void OnAttackBtnClick()
    {
        // The attack is the robot's first skill of type baseAttack; without one the click does
        // nothing, not even the sound.
        SkillBattleData attack = BattleController.Instance.CurrentRobot.Skills.Values.FirstOrDefault(x => x.SkillType == ESkillType.baseAttack);
        if (attack == null)
        {
            return;
        }

        BattleController.Instance.CurAttackSkill = attack;
        ShowSelectedSkill(EBattleSkillsCcategory.Attack, attack.Name);
        // A skill with a weapon shows the weapon icon, otherwise the skill icon.
        if (attack.WeaponId != null)
        {
            selectedSkillPanel.SetupWeapon(ParseId(attack.WeaponId, EWeaponId.None));
        }
        else
        {
            selectedSkillPanel.SetupSkill(ParseId(attack.Id, ESkillTreeNodeId.None));
        }
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        BattleFieldManager.Instance.ShowTargets();
    }

    public void OnAssistBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        ScreensManager.ShowScreen(EScreenType.BattleChoosingAssistSkillScreen);
    }

    public void OnInstantPowerUpBtnClick()
    {
        // Takes the first power-up whose skill count is not zero, so a negative count also passes;
        // with none the click does nothing.
        InstantPowerUpsBattleData booster = BattleController.Instance.CurrentBattleData.InstantsPowerUps.Values.FirstOrDefault(x => x.Skill != null && x.Skill.Count != 0);
        if (booster == null)
        {
            return;
        }

        BattleController.Instance.CurInstantPowerUp = booster;
        ShowSelectedSkill(EBattleSkillsCcategory.InstantPowerUp, booster.Name);
        selectedSkillPanel.SetupInstPwr(ParseId(booster.ItemId, EInstantPowerupId.None));
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        BattleFieldManager.Instance.ShowTargets();
    }

    /// <summary>
    /// Checked in the order power-up, attack, assist, so when more than one is set only the first
    /// found is described.
    /// </summary>
    public void OnSkillInfoBtnClick()
    {
        BattleController battle = BattleController.Instance;
        if (battle.CurInstantPowerUp != null)
        {
            ScreensManager.ShowInstantPowerUpInfoPopup(battle.CurInstantPowerUp);
        }
        else if (battle.CurAttackSkill != null)
        {
            ScreensManager.ShowSkillInfoPopup(battle.CurAttackSkill, SkillsSettings.ESkillGroupType.Attack);
        }
        else if (battle.CurAssistSkill != null)
        {
            ScreensManager.ShowSkillInfoPopup(battle.CurAssistSkill, SkillsSettings.ESkillGroupType.Assist);
        }
    }

    /// <summary>
    /// The action panel is hidden and the choice cleared before the turn is skipped.
    /// </summary>
    public void OnSkipBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        HideBattleChoosingActionPanel();
        BattleController.Instance.ResetSkill();
        ResetSkillView();
        BattleController.Instance.SkipTurn();
    }

    public void OnFleeBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        BattleController.Instance.Flee();
    }

    private void ShowSelectedSkill(EBattleSkillsCcategory category, string skillName)
    {
        selectedSkillPanel.Show();
        selectedSkillPanel.SetupActionType(category);
        selectedSkillText.text = skillName;
    }

    /// <summary>
    /// Gives the enum value named by the id, or the passed none value when it does not parse, e.g.
    /// ParseId("x", EWeaponId.None) gives EWeaponId.None.
    /// </summary>
    private static T ParseId<T>(string id, T none) where T : struct
    {
        T value;
        return Enum.TryParse(id, out value) ? value : none;
    }
}
