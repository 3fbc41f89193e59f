/*
 * A popup panel that describes one skill tree node and lets the player spend skill points to
 * upgrade it. Show stores the robot, subscribes to its onUpdated event, fills the fields through
 * Init and collects a hide callback. Hide runs and clears that callback, unsubscribes and
 * deactivates the panel. The upgrade button sends a server request, reloads the profile, refreshes
 * the owner's skills, redraws the panel and raises OnSkillUpdated. For a node that cannot be
 * upgraded, the same button just closes the panel.
 */
using Talnotor.DataTemplates.Battle;
using Talnotor.DataTemplates.Skills;
using Talnotor.Extensions;
using Talnotor.Helpers.Localization;
using Talnotor.Responses;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RobotSkillInfoPanel : MonoBehaviour
{
    /// <summary>
    /// Raised after a successful upgrade has been redrawn. The owner assigns it while the panel is
    /// open.
    /// </summary>
    public Action OnSkillUpdated;

    [SerializeField]
    private Text skillTitleText;

    [SerializeField]
    private Text skillLevelText;
    [SerializeField]
    private Text skillTypeText;
    [SerializeField]
    private Text robotLevelRequiredText;

    [SerializeField]
    private CSSkillIconView skillIconView;

    [SerializeField]
    private Text skillDescriptionText;
    
    [SerializeField]
    private Text skillPointsAvailableText;
    [SerializeField]
    private Button upgButton;
    [SerializeField]
    private Text upgButtonText;
    [SerializeField]
    private GameObject pointsAvaliableRoot;

    protected SkillTreeNode skill;
    /// <summary>
    /// Callbacks added by Show accumulate until Hide runs and clears them.
    /// </summary>
    protected event Action onHide;

    protected Talnotor.DataTemplates.Robot robot;

    /// <summary>
    /// Reads robot.SP, so robot must be set first, as Show does. A null node skips the fields but
    /// still updates the button.
    /// </summary>
    public void Init(SkillTreeNode skillNode)
    {
        skill = skillNode;

        if(skillNode != null)
        {
            skillTitleText.text = LocalizationManager.GetLocalizedString(string.Format("skill.{0}.name", skill.SkillId.ToLower()));
            
            SetLevel(skill.SkillLevel);
            SetSkillType(skill.Skill.SkillType);
            SetRobotLevelRequired(skill.RequiredLevel);
            SetSkillDescrition(LocalizationManager.GetLocalizedString(string.Format("skill.{0}.info_description", skill.SkillId.ToLower())));

            skillPointsAvailableText.text = robot.SP.ToString();

            // Skills of type active, baseAttack or passiveAttack get the Attack icon group, and
            // every other type uses Assist.
            SkillsSettings.ESkillGroupType skillGroup = SkillsSettings.ESkillGroupType.Assist;
            if (skill.Skill.SkillType == ESkillType.active || skill.Skill.SkillType == ESkillType.baseAttack || skill.Skill.SkillType == ESkillType.passiveAttack)
            {
                skillGroup = SkillsSettings.ESkillGroupType.Attack;
            }

            skillIconView.Init(skill.SkillId, skill.SkillLevel, skillGroup);
        }

        CheckSkillState();
    }

    public void Show(Talnotor.DataTemplates.Robot robot, SkillTreeNode skillNode = null, Action onHideCallback = null)
    {
        gameObject.SetActive(true);
        // The robot is stored before Init because Init reads its SP.
        this.robot = robot;
        if (this.robot != null)
        {
            // Stays subscribed until Hide, so robot updates redraw the panel.
            this.robot.onUpdated += OnRobotUpdated;
        }

        if (skillNode != null)
        {
            Init(skillNode);
        }

        if(onHideCallback != null)
        {
            onHide += onHideCallback;
        }
    }

    public void Hide()
    {
        onHide.SafeInvoke();
        onHide = null;

        if (robot != null)
        {
            robot.onUpdated -= OnRobotUpdated;
        }
        robot = null;

        gameObject.SetActive(false);
    }

    public void OnBackBtnClick()
    {
        Hide();
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnPumpBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        // A node that is not opened cannot be upgraded, so the button acts as the OK button set up
        // by CheckSkillState and closes the panel.
        if (!IsCanUpgrade())
		{
            OnBackBtnClick();
            return;
		}

        // The button stays disabled while a popup or request is pending; the popups' close
        // callbacks re-enable it.
        SetEnabled(false);

        // With no skill points, a popup explains why, and closing it re-enables the button.
        if (GameData.Instance != null && robot.SP <= 0)
        {
            ScreensManager.ShowOneButtonPopup(LocalizationManager.GetLocalizedString("screen.skills.upgrade.notenoughsp.title"),
                                              LocalizationManager.GetLocalizedString("screen.skills.upgrade.notenoughsp.message"),
                                              (x) => SetEnabled(true));
        }
        else if (skill != null)
        {
            WaitingScreenManager.ShowLocal(transform as RectTransform);
            GameSparksManager.Instance.UpgradeRobotSkill(skill, (x) =>
            {
                Debug.Log(string.Format("<color={0}>[Skills]</color> Skill {1} is {2}", !x.Suceeded ? "red" : "green", skill.SkillId, (!x.Suceeded ? "not upgraded" : "upgraded")));
                if (x.Suceeded)
                {
                    // The profile is reloaded before the owner robot is refreshed in
                    // OnSkillUpgraded.
                    GameData.MyProfile.Update(() => OnSkillUpgraded(skill.SkillId, skill.ParentTree.Owner));
                }
                else
                {
                    ScreensManager.ShowOneButtonPopup(LocalizationManager.GetLocalizedString("screen.skills.upgrade.failed.title"),
                                                      LocalizationManager.GetLocalizedString("screen.skills.upgrade.failed.message"),
                                                      (res) => SetEnabled(true));
                    // On failure the local waiting overlay is removed here; on success
                    // OnSkillUpgraded removes it.
                    WaitingScreenManager.RemoveLocal(gameObject.transform);
                }
            });
        }
        else
        {
            SetEnabled(true);
        }
    }

	protected void CheckSkillState()
	{
        // Upgradable nodes show the points counter and the pump-up label. Other nodes get an
        // enabled button with an OK label, which then closes the panel. In the upgradable case the
        // button's enabled state is left as it is.
        bool needPump = IsCanUpgrade();
        pointsAvaliableRoot.SetActive(needPump);
        if (needPump)
        {
            upgButtonText.text = LocalizationManager.GetLocalizedString("screen.skills.upgrade.pumpupbutton.label");
        }
        else
        {
            SetEnabled(true);
            upgButtonText.text = LocalizationManager.GetLocalizedString("screen.all.button.ok");
        }
    }

    protected bool IsCanUpgrade()
    {
        // Only nodes in the opened state can be upgraded.
        return skill != null && skill.State == ESkillState.opened;
    }

    protected void OnSkillUpgraded(string skillId, Talnotor.DataTemplates.Robot owner)
    {
        owner.UpdateXPStats();
        
        // After the skills refresh, Init redraws the same node at its new level, and the success
        // popup names the skill and its level.
        owner.RefreshSkills(true, (x) =>
        {
            Init(skill);
            WaitingScreenManager.RemoveLocal(gameObject.transform);
            ScreensManager.ShowOneButtonPopup(LocalizationManager.GetLocalizedString("screen.skills.upgrade.success.title"),
                                              LocalizerHelpers.BuildText("screen.skills.upgrade.success.message", LocalizationManager.GetLocalizedString(string.Format("skill.{0}.name", skill.SkillId.ToLower())), skill.SkillLevel),
                                              (res) =>
                                              {
                                                  SetEnabled(true);
                                                  CheckSkillState();
                                              });
            // The profile screen uses this to rebuild its tree view.
            OnSkillUpdated.SafeInvoke();
        });        
    }

    protected void SetEnabled(bool enabled)
    {
        upgButton.interactable = enabled;
    }

    private void SetLevel(int level)
    {
        skillLevelText.text = string.Format("{0} {1}", LocalizationManager.GetLocalizedString("screen.skills.upgrade.skilllevel.label"), level);
    }

    private void SetSkillType(ESkillType skillType)
    {
        // The type key is the lowercased enum name, e.g. baseAttack reads
        // screen.skills.type.baseattack.
        skillTypeText.text = string.Format("{0} {1}", LocalizationManager.GetLocalizedString("screen.skills.upgrade.skilltype.label"), LocalizationManager.GetLocalizedString(string.Format("screen.skills.type.{0}", skillType.ToString().ToLower())));
    }

    private void SetRobotLevelRequired(int level)
    {
        robotLevelRequiredText.text = string.Format("{0} {1}", LocalizationManager.GetLocalizedString("screen.skills.upgrade.robotlevelrequired.label"), level);
    }

    private void SetSkillDescrition(string descriptionStr)
    {
        skillDescriptionText.text = descriptionStr;
    }

    #region PROTECTED_METHODS
    /// <summary>
    /// Redraws the current node whenever the shown robot raises onUpdated.
    /// </summary>
    protected void OnRobotUpdated(Talnotor.DataTemplates.Robot data)
    {
        Init(skill);
    }
    #endregion
}
