/*
 * Shows the details of one inventory item. UpdateByData stores the item and shows parts and
 * weapons as a large model image and everything else as an icon. Title and description come from
 * localization keys built from the lowercased item id. Clear shows an empty frame for a given type
 * along with the no-item label. ItemData exposes the item last shown.
 */
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemView : MonoBehaviour
{	
	[SerializeField]
	private GameObject		iconRoot;
	[SerializeField]
	private Image			iconImage;

	[SerializeField]
	private GameObject		modelRoot;
	[SerializeField]
	private Image			modelImage;

	[SerializeField]
	private Text			titleText;
	[SerializeField]
	private Text			descriptionText;
	[SerializeField]
	private Text			noItemLabel;

	[SerializeField]
	private ItemsSettings	itemsSettings;
	[SerializeField]
	private SkillsSettings	skillsSettings;
   

	private ItemInfo		itemData = null;

    public ItemInfo ItemData
    {
        get
        {
            return itemData;
        }
    }
    

    private void Start()
	{
	}

	private void Update()
	{
	}

	public void UpdateByData(ItemInfo data)
	{
		// Null blanks the view and hides the no-item label too, unlike Clear, which shows it.
		if(data == null)
		{
			itemData = null;
			iconRoot.SetActive(false);
			modelRoot.SetActive(false);
			titleText.text = string.Empty;
			descriptionText.text = string.Empty;
			noItemLabel.gameObject.SetActive(false);
			return;
		}

		itemData = data;
		if(itemData.Type == EItemType.Parts || itemData.Type == EItemType.Weapons)
		{
			SetupModel();
		}
		else
		{
			SetupIcon();
		}
	}
	
	public void Clear(EItemType itemType)
	{
		itemData = null;
		iconRoot.SetActive(false);
		modelRoot.SetActive(false);
		titleText.text = string.Empty;
		descriptionText.text = string.Empty;

		// Weapons and Parts show an empty model frame and PowerUp an empty icon frame; QuestItem
		// and other types show neither.
		switch(itemType)
		{
			case EItemType.Weapons:
				modelRoot.SetActive(true);
				modelImage.gameObject.SetActive(false);
				break;
			case EItemType.Parts:
				modelRoot.SetActive(true);
				modelImage.gameObject.SetActive(false);
				break;
			case EItemType.PowerUp:
				iconRoot.SetActive(true);
				iconImage.gameObject.SetActive(false);
				break;
			case EItemType.QuestItem:
				break;
		}
		noItemLabel.gameObject.SetActive(true);
	}

	private void SetupModel()
	{
		iconRoot.SetActive(false);
		modelRoot.SetActive(true);
		noItemLabel.gameObject.SetActive(false);

		modelImage.gameObject.SetActive(true);

		if(itemData.Type == EItemType.Parts)
		{
			// Parts are drawn at 470x470 and weapons at 560x560. An id of "Arm01" gives the key
			// "robopart.arm01.name".
			modelImage.rectTransform.sizeDelta = new Vector2(470.0f, 470.0f);
			modelImage.sprite = itemsSettings.GetRoboPartIcon(itemData.ItemId);
			titleText.text = LocalizationManager.GetLocalizedString($"robopart.{itemData.ItemId.ToLower()}.name");
			descriptionText.text = LocalizationManager.GetLocalizedString($"robopart.{itemData.ItemId.ToLower()}.description");
		}
		else if(itemData.Type == EItemType.Weapons)
		{
			// Dmg is read below without a null check, so weapon items must be WeaponInfo with at
			// least one damage entry.
			WeaponInfo weaponItem = itemData as WeaponInfo;
			modelImage.rectTransform.sizeDelta = new Vector2(560.0f, 560.0f);
			modelImage.sprite = itemsSettings.GetWeaponIcon(itemData.ItemId);
			titleText.text = LocalizationManager.GetLocalizedString($"weapon.{itemData.ItemId.ToLower()}.name");

			string raw = string.Empty;
			// Uses info_description if it exists and falls back to battle_description.
			if(LocalizationManager.IsExistsString($"weapon.{itemData.ItemId.ToLower()}.info_description"))
			{
				raw = LocalizationManager.GetLocalizedString($"weapon.{itemData.ItemId.ToLower()}.info_description");
			}
			else
			{
				raw = LocalizationManager.GetLocalizedString($"weapon.{itemData.ItemId.ToLower()}.battle_description");
			}

			string dmgStr;
			// Damage [10, 15] becomes "10-15"; a single entry is passed as is. Either way it fills
			// placeholder {1}, while {0} receives 0.
			if(weaponItem.Dmg.Length > 1)
			{
				dmgStr = $"{weaponItem.Dmg[0]}-{weaponItem.Dmg[1]}";
				raw = string.Format(raw, 0, dmgStr);
			}
			else
			{
				raw = string.Format(raw, 0, weaponItem.Dmg[0]);
			}

			string extRaw = LocalizationManager.GetLocalizedString("weapon.extra_description");
			descriptionText.text = $"{raw}\n{extRaw}";
		}
	}

	private void SetupIcon()
	{
		modelRoot.SetActive(false);
		iconRoot.SetActive(true);
		noItemLabel.gameObject.SetActive(false);

		PowerUpInfo pwrUpData = itemData as PowerUpInfo;
		// Only a PowerUpInfo of PowerUp type fills the view. Otherwise the icon frame is shown but
		// the image and texts keep their previous state.
		if(pwrUpData != null && itemData.Type == EItemType.PowerUp)
		{
			iconImage.gameObject.SetActive(true);
			// Permanent power-ups use the item settings and "pwr." keys. Other power-ups use the
			// skill settings and "inpwr." keys with the battle description.
			if(pwrUpData.PowerUpType == EPowerUpType.Permanent)
			{
				iconImage.sprite = itemsSettings.GetPowerupIcon(itemData.ItemId);
				titleText.text = LocalizationManager.GetLocalizedString($"pwr.{itemData.ItemId.ToLower()}.name");
				descriptionText.text = LocalizationManager.GetLocalizedString($"pwr.{itemData.ItemId.ToLower()}.description");
			}
			else
			{
				iconImage.sprite = skillsSettings.GetInstPwrIcon(itemData.ItemId);
				titleText.text = LocalizationManager.GetLocalizedString($"inpwr.{itemData.ItemId.ToLower()}.name");
				descriptionText.text = LocalizationManager.GetLocalizedString($"inpwr.{itemData.ItemId.ToLower()}.battle_description");
			}
		}
	}
}
