/*
 * Shows which action category and which skill, weapon or instant powerup is selected in battle.
 * The category sets an icon and a blur color from the inspector list. The three item Setup methods
 * share one icon slot, and each hides that slot for its own None value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleSelectedSkillPanel : MonoBehaviour
{
	[Serializable]
	public class BattleSkillsCcategorySettings
	{
		public BattleFieldUI.EBattleSkillsCcategory skillsCcategory;
		public Color color;
		public Sprite icon;
	}

	[SerializeField]
	private GameObject actionTypeRoot;
	[SerializeField]
	private Image actionTypeBlur;
	[SerializeField]
	private Image actionTypeIcon;
	[SerializeField]
	private List<BattleSkillsCcategorySettings> skillsCcategoriesSettings;

	[SerializeField]
	private GameObject skillCurrentRoot;
	[SerializeField]
	private Image skillCurrentIcon;
	[SerializeField]
	private SkillsSettings skillsSettings;
	[SerializeField]
    private ItemsSettings itemsSettings;

    // Use this for initialization
    void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetupActionType(BattleFieldUI.EBattleSkillsCcategory skillsCcategory)
	{
		if (skillsCcategory == BattleFieldUI.EBattleSkillsCcategory.Unknown)
		{
			actionTypeRoot.SetActive(false);
			return;
		}

		// List.Find yields null for a category with no entry, and the lines below read its fields,
		// so every category passed here other than Unknown must have an entry.
		var categorySettings = skillsCcategoriesSettings.Find(x => x.skillsCcategory == skillsCcategory);
		actionTypeRoot.SetActive(true);
		actionTypeBlur.color = categorySettings.color;
		actionTypeIcon.sprite = categorySettings.icon;
	}

	public void SetupSkill(ESkillTreeNodeId skillType)
	{
		if (skillType == ESkillTreeNodeId.None)
		{
			skillCurrentRoot.SetActive(false);
			return;
		}
		skillCurrentRoot.SetActive(true);
		skillCurrentIcon.sprite = skillsSettings.GetSkillIcon(skillType);
	} 

	/// <summary>
	/// SetupSkill, SetupWeapon and SetupInstPwr all write skillCurrentIcon, so whichever is called
	/// last decides what is shown.
	/// </summary>
	public void SetupWeapon(EWeaponId weaponType)
	{
		if (weaponType == EWeaponId.None)
		{
			skillCurrentRoot.SetActive(false);
			return;
		}
		skillCurrentRoot.SetActive(true);
		skillCurrentIcon.sprite = itemsSettings.GetWeaponIcon(weaponType);
	}

	public void SetupInstPwr(EInstantPowerupId instantPowerupId)
	{
		if (instantPowerupId == EInstantPowerupId.None)
		{
			skillCurrentRoot.SetActive(false);
			return;
		}
		skillCurrentRoot.SetActive(true);
		skillCurrentIcon.sprite = skillsSettings.GetInstPwrIcon(instantPowerupId);
	}
}
