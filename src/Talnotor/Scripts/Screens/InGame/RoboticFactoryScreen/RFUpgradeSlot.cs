/*
 * Shows one upgrade slot in one of three states: empty, holding a catalog upgrade that has not
 * started, or holding a running or finished Upgrade with a countdown. The UpdateByData overloads
 * swap the empty root for the full one and fill in the icon and name. The Upgrade overload either
 * marks the slot done or starts a timer, which Update decrements every frame and SetTimer renders
 * as a label and three fill images. ClearSlot returns the slot to the empty view, and clicks hand
 * the slot to onClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Talnotor.DataTemplates;
using Talnotor.Responses;
using Talnotor.Extensions;

public class RFUpgradeSlot : MonoBehaviour
{
	[SerializeField]
	GameObject emptyRoot;
	[SerializeField]
	GameObject fullRoot;
	[SerializeField]
	Text nameText;
	[SerializeField]
	Text timerLabel;
	[SerializeField]
	Image upgradeIcon;
	[SerializeField]
	Image progresOut;
	[SerializeField]
	Image progresIn;
	[SerializeField]
	Image progresBlur;
	[SerializeField]
	UpgradesSettings upgradesSettings;

	private UpgradeData upgradeData;
	private Upgrade curUpgradeData;
	private bool timerStarted;
	private float timeValue;

	public Action<RFUpgradeSlot> onClick;

	/// <summary>
	/// Looks only at upgradeData; the Upgrade overload fills curUpgradeData and leaves upgradeData
	/// unchanged.
	/// </summary>
	public bool IsEmpty { get { return upgradeData == null; } }
	public UpgradeData UpgradeData { get { return upgradeData; } }
	public Upgrade CurrentUpgradeData { get { return curUpgradeData; } }

	void Start()
	{
	}

	void Update()
	{
		if(timerStarted)
		{
			timeValue -= Time.deltaTime;
			SetTimer(timeValue);
			// SetTimer has already drawn the done state for this value, so stopping here keeps it
			// from being redrawn every frame.
			if(timeValue <= 0)
			{
				timerStarted = false;
			}
		}
	}

	public void UpdateByData(UpgradeData upgradeData)
	{
		if(upgradeData == null)
		{
			// A null argument leaves the slot exactly as it was.
			return;
		}

		emptyRoot.SetActive(false);
		fullRoot.SetActive(true);

		this.upgradeData = upgradeData;

		timerLabel.text = string.Empty;
		upgradeIcon.sprite = upgradesSettings.GetUpgradeIcon(upgradeData.Id);

		SetProgress(0);

		if(nameText != null)
		{
			nameText.text = LocalizationManager.GetLocalizedString(
				string.Format("rfupgrade.{0}.name", upgradeData.Id.ToString().ToLower()));
		}
	}

	public void UpdateByData(Upgrade upgradeData, bool isFinished)
	{
		if(upgradeData == null)
		{
			return;
		}

		emptyRoot.SetActive(false);
		fullRoot.SetActive(true);

		this.curUpgradeData = upgradeData;

		if(isFinished)
		{
			timerLabel.text = LocalizationManager.GetLocalizedString("screen.robofactory.upgrade.done");
			SetProgress(1);
		}else
		{
			// The time left is the end Date minus the last server time, divided by 1000 so it
			// matches the seconds that Update subtracts through Time.deltaTime.
			timeValue = (curUpgradeData.Date - GameData.Instance.LastServerTime) / 1000f;
			timerStarted = true;
		}
		
		upgradeIcon.sprite = upgradesSettings.GetUpgradeIcon(curUpgradeData.Id);

		if(nameText != null)
		{
			nameText.text = LocalizationManager.GetLocalizedString(
				string.Format("rfupgrade.{0}.name", upgradeData.Id.ToString().ToLower()));
		}
	}

	public void ClearSlot()
	{
		upgradeData = null;
		curUpgradeData = null;
		timerStarted = false;
		timeValue = 0;

		fullRoot.SetActive(false);
		emptyRoot.SetActive(true);
	}

	public void OnBtnClick()
	{
		onClick.SafeInvoke(this);
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}

	private void SetProgress(float value)
	{
		progresOut.fillAmount = value;
		progresIn.fillAmount = value;
		progresBlur.fillAmount = value;
	}

	void SetTimer(float seconds)
	{
		if(seconds <= 0)
		{
			SetProgress(1);
			timerLabel.text = LocalizationManager.GetLocalizedString("screen.robofactory.upgrade.done");
			return;
		}

		// Under a minute the label reads minutes:seconds, so 45 s shows 00:45. From a minute up it
		// reads hours:minutes, so 3725 s becomes 62 minutes, then 1 hour and 2 minutes, shown as
		// 01:02.
		if(seconds < 60)
		{
			int minutes = (int)(seconds / 60);
			int sec = (int)(seconds % 60f);
			timerLabel.text = string.Format("{0:00}:{1:00}", minutes, sec);

		}else
		{
			int minutes = (int)(seconds / 60);
			int hours = (int)(minutes / 60f);
			minutes = (int)(minutes%60f);
			timerLabel.text = string.Format("{0:00}:{1:00}", hours, minutes);
		}

		// Progress grows as time runs out: 30 s left of a Duration of 120 fills to 0.75.
		float progress = 1 - seconds/curUpgradeData.Duration;
		SetProgress(progress);
	}
}
