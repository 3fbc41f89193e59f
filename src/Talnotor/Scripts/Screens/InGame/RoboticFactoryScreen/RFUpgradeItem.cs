/*
 * Fills one row of the upgrade list from an UpgradeData: an icon looked up in UpgradesSettings by
 * Id, a localized name and description, and the prices shown through the CurrencyPanel. Passing
 * null blanks the row and hides the prices. A click hands the row itself to onClick, so the
 * listener can read UpgradeData from it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Talnotor.DataTemplates;
using Talnotor.Responses;
using Talnotor.Extensions;

public class RFUpgradeItem : MonoBehaviour
{
	[SerializeField]
	Text nameText;
	[SerializeField]
	Text descriptionText;
	[SerializeField]
	Image upgradeIcon;
	[SerializeField]
	CurrencyPanel currencyPanel;
	[SerializeField]
	UpgradesSettings upgradesSettings;

	private UpgradeData upgradeData;
	public UpgradeData UpgradeData { get { return upgradeData; } }

	public Action<RFUpgradeItem> onClick;

	void Start()
	{
	}

	void Update()
	{
	}

	public void UpdateByData(UpgradeData upgradeData)
	{
		// A null row keeps no data, so UpgradeData reads null afterwards.
		if(upgradeData == null)
		{
			this.upgradeData = null;

			currencyPanel.Hide();
			upgradeIcon.sprite = null;
			nameText.text = string.Empty;
			descriptionText.text = string.Empty;
			return;
		}

		currencyPanel.Show();
		this.upgradeData = upgradeData;

		upgradeIcon.sprite = upgradesSettings.GetUpgradeIcon(upgradeData.Id);
		// The localization keys are built from the lowercased Id name, as in rfupgrade.<id>.name
		// and rfupgrade.<id>.description.
		nameText.text = LocalizationManager.GetLocalizedString(
			string.Format("rfupgrade.{0}.name", upgradeData.Id.ToString().ToLower()));
		descriptionText.text = LocalizationManager.GetLocalizedString(
			string.Format("rfupgrade.{0}.description", upgradeData.Id.ToString().ToLower()));

		currencyPanel.UpdateValues(
			upgradeData.Prices[ECurrencyType.Nova],
			upgradeData.Prices[ECurrencyType.Utri],
			upgradeData.Prices[ECurrencyType.Amel],
			upgradeData.Prices[ECurrencyType.Onry],
			upgradeData.Prices[ECurrencyType.Drec]);
	}

	public void OnUpgradeItemClick()
	{
		onClick.SafeInvoke(this);
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}
}
