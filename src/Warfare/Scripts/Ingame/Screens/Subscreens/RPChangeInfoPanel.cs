/*
 * Compares the robot's installed item (left) with a candidate chosen from a list (right), for
 * either weapons or powerups, and shows the name and description of whichever side is selected.
 * Init fixes the item kind, selects the left side and clears the right. SetLeftItem and
 * SetRightItem swap icons and refresh the text only while their own side is selected. Left items
 * are robot equipment records and right items are ItemInfo entries, so the text is built by a
 * separate UpdateInfo overload for each source. The change button only forwards to the
 * OnChangeClick callback the owner assigns.
 */
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

public class RPChangeInfoPanel : MonoBehaviour 
{
	public enum ERPChangeInfoPanelType
	{
		Weapon = 0,
		Powerup
	}

	/// <summary>
	/// Highlight frame that is moved under the left or right root to mark the selected side.
	/// </summary>
	[SerializeField] private RectTransform selectIdentificator;
	[SerializeField] private Transform leftSelectIdentificatorRoot;
	[SerializeField] private Transform rightSelectIdentificatorRoot;
	[SerializeField] private Image defaultLeftIconImage;
	[SerializeField] private Image defaultRightIconImage;
	[SerializeField] private Image leftGunIconImage;
	[SerializeField] private Image rightGunIconImage;
	[SerializeField] private GameObject leftPWRIconRoot;
	[SerializeField] private Image leftPWRIconImage;
	[SerializeField] private GameObject rightPWRIconRoot;
	[SerializeField] private Image rightPWRIconImage;
	[SerializeField] private Text infoNameText;
	[SerializeField] private Text infoDescriptionText;

	[SerializeField] private Sprite defaultWeaponSprite;
	[SerializeField] private Sprite defaultPowerupSprite;

	[SerializeField]
	private ItemsSettings itemsSettings;

	/// <summary>
	/// Set only by Init. The SetLeftItem overloads, SelectLeft and the right-side icon choice all
	/// branch on it.
	/// </summary>
	private ERPChangeInfoPanelType panelType;
	/// <summary>
	/// Holds either a Robot.SWeapon or a Robot.SPowerup, and readers cast it back according to
	/// panelType.
	/// </summary>
	private BaseData leftItemData;
	private ItemInfo rightItemData;
	private System.Action onChangeClick;
	/// <summary>
	/// Decides which side's info text is shown. It starts true, so the installed item is described
	/// first.
	/// </summary>
	private bool isLeftSelected = true;

	#region PUBLIC_CALLBACKS
	public System.Action OnChangeClick {
		get {
			return onChangeClick;
		}

		set {
			onChangeClick = value;
		}
	}
	#endregion

	#region PUBLIC_PROPS
	public ERPChangeInfoPanelType PanelType {
		get {
			return panelType;
		}
	}

	public ItemInfo RightItemData {
		get {
			return rightItemData;
		}
	}
	#endregion

	#region MONO_METHODS
	private void Start()
	{
	
	}

	private void Update()
	{
	
	}
	#endregion

	#region PUBLIC_METHODS
	/// <summary>
	/// panelType is set first because SelectLeft and SetRightItem branch on it. Call this before
	/// SetLeftItem, which drops data of the other kind.
	/// </summary>
	public void Init(ERPChangeInfoPanelType type)
	{
		panelType = type;
		SelectLeft();
		SetRightItem(null);
	}

	public void SetLeftItem(Robot.SWeapon weaponData)
	{
		// Weapon data is ignored unless the panel was initialised for weapons, so it cannot
		// replace the left side of a powerup panel.
		if(panelType != ERPChangeInfoPanelType.Weapon)
			return;

		leftItemData = weaponData;
		// Null means no weapon is installed, so the default weapon sprite is shown instead of an
		// item icon.
		if(weaponData == null)
		{
			defaultLeftIconImage.gameObject.SetActive(true);
			leftGunIconImage.gameObject.SetActive(false);
			leftPWRIconRoot.SetActive(false);
			defaultLeftIconImage.sprite = defaultWeaponSprite;
		}
		else
		{
			leftGunIconImage.gameObject.SetActive(true);
			defaultLeftIconImage.gameObject.SetActive(false);
			leftPWRIconRoot.SetActive(false);
			leftGunIconImage.sprite = itemsSettings.GetWeaponIcon(weaponData.Template.ItemId);
		}
		if(isLeftSelected)
		{
			UpdateInfo(leftItemData as Robot.SWeapon);
		}
	}

	public void SetLeftItem(Robot.SPowerup powerupData)
	{
		if(panelType != ERPChangeInfoPanelType.Powerup)
			return;

		leftItemData = powerupData;
		if(powerupData == null)
		{
			defaultLeftIconImage.gameObject.SetActive(true);
			leftGunIconImage.gameObject.SetActive(false);
			leftPWRIconRoot.SetActive(false);
			defaultLeftIconImage.sprite = defaultPowerupSprite;
		}
		else
		{
			// Powerup icons sit under their own root object, so the root is toggled rather than
			// the image.
			leftPWRIconRoot.SetActive(true);
			defaultLeftIconImage.gameObject.SetActive(false);
			leftGunIconImage.gameObject.SetActive(false);
			leftPWRIconImage.sprite = itemsSettings.GetPowerupIcon(powerupData.Template.ItemId);
		}
		if(isLeftSelected)
		{
			UpdateInfo(powerupData);
		}
	}

	public void SetRightItem(ItemInfo itemInfo)
	{
		rightItemData = itemInfo;
		// With nothing chosen, the right side shows the default sprite of the current panel type.
		if(rightItemData == null)
		{
			defaultRightIconImage.gameObject.SetActive(true);
			rightGunIconImage.gameObject.SetActive(false);
			rightPWRIconRoot.SetActive(false);
			if(panelType == ERPChangeInfoPanelType.Weapon)
			{
				defaultRightIconImage.sprite = defaultWeaponSprite;
			}
			else if(panelType == ERPChangeInfoPanelType.Powerup)
			{
				defaultRightIconImage.sprite = defaultPowerupSprite;
			}
		}
		else
		{
			defaultRightIconImage.gameObject.SetActive(false);
			if(panelType == ERPChangeInfoPanelType.Weapon)
			{
				rightGunIconImage.gameObject.SetActive(true);
				rightPWRIconRoot.SetActive(false);
				rightGunIconImage.sprite = itemsSettings.GetWeaponIcon(rightItemData.ItemId);
			}
			else if(panelType == ERPChangeInfoPanelType.Powerup)
			{
				rightPWRIconRoot.SetActive(true);
				rightGunIconImage.gameObject.SetActive(false);
				rightPWRIconImage.sprite = itemsSettings.GetPowerupIcon(rightItemData.ItemId);
			}
		}

		// The text follows the right item only while the right side is selected; otherwise the
		// left item's text stays.
		if(!isLeftSelected)
		{
			UpdateInfo(rightItemData);
		}
	}

	public void OnLeftSlotClick()
	{
		SelectLeft();
    }

	public void OnRightSlotClick()
	{
		SelectRight();
    }
	#endregion

	#region PRIVATE_METHODS
	/// <summary>
	/// Describes a list entry. The item's own Type, not panelType, picks the branch, and a Type
	/// other than Weapons or PowerUp leaves both texts unchanged.
	/// </summary>
	private void UpdateInfo(ItemInfo itemData)
	{
		if(itemData != null)
		{
			if(itemData.Type == EItemType.Weapons)
			{
				// Keys use the lowercased ItemId, e.g. ItemId AB looks up weapon.ab.name.
				infoNameText.text = LocalizationManager.GetLocalizedString(string.Format("weapon.{0}.name", itemData.ItemId.ToLower()));
				WeaponInfo weaponInfo = itemData as WeaponInfo;

                string weaponDescr = string.Empty;
                // The info description is preferred, and the battle description is the fallback
                // when no info string exists.
                if (LocalizationManager.IsExistsString(string.Format("weapon.{0}.info_description", itemData.ItemId.ToLower())))
                {
                    weaponDescr = LocalizationManager.GetLocalizedString(string.Format("weapon.{0}.info_description", itemData.ItemId.ToLower()));
				}
				else
				{
                    weaponDescr = LocalizationManager.GetLocalizedString(string.Format("weapon.{0}.battle_description", itemData.ItemId.ToLower()));
				}

                string strDMG;
                // Two or more damage values show as a range: Dmg {10, 15} fills placeholder {1}
                // with 10-15 and {0} with 0. A single value fills {1} directly.
                if (weaponInfo.Dmg.Length > 1)
                {
                    strDMG = string.Format("{0}-{1}", weaponInfo.Dmg[0], weaponInfo.Dmg[1]);
                    weaponDescr = string.Format(weaponDescr, 0, strDMG);
				}
                else
                {
                    weaponDescr = string.Format(weaponDescr, 0, weaponInfo.Dmg[0]);
				}
                // This second pass fills placeholders that the first pass produced from doubled
                // braces, e.g. {{1}} becomes {1} and then 5.
                weaponDescr = string.Format(weaponDescr, 0, 5);
                string extraDescription = LocalizationManager.GetLocalizedString(string.Format("weapon.extra_description"));

                infoDescriptionText.text = string.Format("{0}\n{1}", weaponDescr, extraDescription);
            }
			else if(itemData.Type == EItemType.PowerUp)
			{
				infoNameText.text = LocalizationManager.GetLocalizedString(string.Format("pwr.{0}.name", itemData.ItemId.ToLower()));
				infoDescriptionText.text = LocalizationManager.GetLocalizedString(string.Format("pwr.{0}.description", itemData.ItemId.ToLower()));
			}
		}
		else
		{
			infoNameText.text = string.Empty;
			infoDescriptionText.text = infoDescriptionText.text = LocalizationManager.GetLocalizedString("screen.robotprofile.info.noitem.label");
		}
	}

	/// <summary>
	/// Describes the installed weapon. Damage comes from the first template effect's Values instead
	/// of a Dmg array, with the same range rule and the same second formatting pass.
	/// </summary>
	private void UpdateInfo(Robot.SWeapon weaponData)
	{
		if(weaponData != null)
		{
			infoNameText.text = LocalizationManager.GetLocalizedString(string.Format("weapon.{0}.name", weaponData.Template.ItemId.ToLower()));
            
            string weaponDescr = string.Empty;
            if (LocalizationManager.IsExistsString(string.Format("weapon.{0}.info_description", weaponData.Template.ItemId.ToLower())))
            {
                weaponDescr = LocalizationManager.GetLocalizedString(string.Format("weapon.{0}.info_description", weaponData.Template.ItemId.ToLower()));
			}
			else
			{
                weaponDescr = LocalizationManager.GetLocalizedString(string.Format("weapon.{0}.battle_description", weaponData.Template.ItemId.ToLower()));
			}

			if(weaponData.Template.Effects[0].Values.Length > 1)
			{
                string strDMG = string.Format("{0}-{1}", weaponData.Template.Effects[0].Values[0], weaponData.Template.Effects[0].Values[1]);
                weaponDescr = string.Format(weaponDescr, 0, strDMG);
				
			}
			else
			{
                weaponDescr = string.Format(weaponDescr, 0, weaponData.Template.Effects[0].Values[0]);
			}
			
            weaponDescr = string.Format(weaponDescr, 0, 5);
            string extraDescription = LocalizationManager.GetLocalizedString(string.Format("weapon.extra_description"));

			infoDescriptionText.text = string.Format("{0}\n{1}", weaponDescr, extraDescription);
		}
		else
		{
			infoNameText.text = string.Empty;
			infoDescriptionText.text = LocalizationManager.GetLocalizedString("screen.robotprofile.info.noitem.label");
		}
	}

	/// <summary>
	/// Installed powerups use the same pwr keys as list entries, built from the template's
	/// lowercased ItemId.
	/// </summary>
	private void UpdateInfo(Robot.SPowerup powerupData)
	{
		if(powerupData != null)
		{
			infoNameText.text = LocalizationManager.GetLocalizedString(string.Format("pwr.{0}.name", powerupData.Template.ItemId.ToLower()));
			infoDescriptionText.text = LocalizationManager.GetLocalizedString(string.Format("pwr.{0}.description", powerupData.Template.ItemId.ToLower()));
		}
		else
		{
			infoNameText.text = string.Empty;
			infoDescriptionText.text = infoDescriptionText.text = LocalizationManager.GetLocalizedString("screen.robotprofile.info.noitem.label");
		}
	}

	/// <summary>
	/// Zero offsets place the highlight's edges on its anchors inside the new parent. The left text
	/// is refreshed by casting leftItemData back to the type that matches panelType.
	/// </summary>
	private void SelectLeft()
	{
		selectIdentificator.transform.SetParent(leftSelectIdentificatorRoot);
		selectIdentificator.offsetMin = Vector2.zero;
		selectIdentificator.offsetMax = Vector2.zero;
		switch(panelType)
		{
			case ERPChangeInfoPanelType.Weapon:
				UpdateInfo(leftItemData as Robot.SWeapon);
				break;
			case ERPChangeInfoPanelType.Powerup:
				UpdateInfo(leftItemData as Robot.SPowerup);
				break;
		}
		isLeftSelected = true;
	}

	/// <summary>
	/// Right items are always ItemInfo, so no cast is needed here.
	/// </summary>
	private void SelectRight()
	{
		selectIdentificator.transform.SetParent(rightSelectIdentificatorRoot);
		selectIdentificator.offsetMin = Vector2.zero;
		selectIdentificator.offsetMax = Vector2.zero;
		UpdateInfo(rightItemData);
		isLeftSelected = false;
	}
	#endregion

	#region PUBLIC_CALLBACK_METHODS
	/// <summary>
	/// The click sound plays whether or not a callback is assigned.
	/// </summary>
	public void OnChangeBtnClick()
	{
		if(onChangeClick != null)
		{
			onChangeClick();
		}

        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }
	#endregion
}
