/*
 * Describes one skill, weapon or instant power-up. The skill overload shows the skill icon when
 * WeaponId is null and the weapon icon otherwise, and fills level and type only for plain skills.
 * The power-up overload hides the stats block and both skill icons and shows the power-up icon
 * instead. Both overloads set the title and description, and OK hides the popup and reports true.
 */
using Talnotor.DataTemplates.Battle;
using UnityEngine;
using UnityEngine.UI;

// スキルの紹介ポップアップ
public class SkillInfoPopup : IngamePopup
{
    [SerializeField]
    private GameObject statsRoot;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text typeText;

    [SerializeField]
    private CSSkillIconView skillIconView;
    [SerializeField]
    private CSSkillIconView weaponIconView;
    [SerializeField]
    private CSInstantPowerupIconView instantPowerupIconView;

    private void Start()
    {

    }

    private void Update()
    {

    }

    // スキルデータをもって初期化
    public void Init(SkillBattleData skillBattleData, SkillsSettings.ESkillGroupType skillGroupType)
    {
        statsRoot.SetActive(true);
        // Exactly one of the two skill icons is active after these two lines, and the power-up
        // icon is always turned off.
        skillIconView.gameObject.SetActive(skillBattleData.WeaponId == null);
        weaponIconView.gameObject.SetActive(skillBattleData.WeaponId != null);
        instantPowerupIconView.gameObject.SetActive(false);

        if (skillBattleData.WeaponId == null)
        {
            skillIconView.Init(skillBattleData.Id, skillBattleData.Level, skillBattleData.Count, skillGroupType, skillBattleData.WeaponId);
            SetLevel(skillBattleData.Level);
            SetSkillType(skillBattleData.SkillType);
        }
        else
        {
            weaponIconView.Init(skillBattleData.Id, skillBattleData.Level, skillBattleData.Count, skillGroupType, skillBattleData.WeaponId);
            // Weapons get no level or type line, so both texts are cleared and nothing from a
            // previous Init is left behind.
            levelText.text = string.Empty;
            typeText.text = string.Empty;
        }
        titleText.text = skillBattleData.Name;
        SetDescrition(skillBattleData.Description);
    }

    // パワーアップデータをもって初期化
    public void Init(InstantPowerUpsBattleData instantPowerUpBattleData)
    {
        // The stats block is hidden and levelText and typeText are not touched on this path.
        statsRoot.SetActive(false);
        skillIconView.gameObject.SetActive(false);
        weaponIconView.gameObject.SetActive(false);
        instantPowerupIconView.gameObject.SetActive(true);
        instantPowerupIconView.Init(instantPowerUpBattleData.ItemId, instantPowerUpBattleData.Skill.Count);
        titleText.text = instantPowerUpBattleData.Name;
        SetDescrition(instantPowerUpBattleData.Skill.Description);
    }

    // OKが押された時
    public void OnOkBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        Hide();
        if (onClosePopupAction != null)
        {
            onClosePopupAction(true);
        }
    }

    // 説明を設定
    private void SetDescrition(string descriptionStr)
    {
        descriptionText.text = descriptionStr;
    }

    // スキルレベルを設定
    private void SetLevel(int level)
    {
        // Level 3 shows as "Skill level: 3"; this text is not localized.
        levelText.text = string.Format("Skill level: {0}", level);
    }

    // スキルタイプを設定
    private void SetSkillType(ESkillType skillType)
    {
        // Uses the enum member's name as written, so passiveAttack shows as "Type: passiveAttack".
        typeText.text = string.Format("Type: {0}", skillType.ToString());
    }
}
