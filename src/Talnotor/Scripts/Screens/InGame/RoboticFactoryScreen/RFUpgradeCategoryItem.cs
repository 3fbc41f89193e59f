/*
 * A single category button: a click passes its configured category to OnClick and plays the UI
 * click sound, and SetIsSelected shows or hides the three highlight images together.
 */
using Talnotor.Extensions;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RFUpgradeCategoryItem : MonoBehaviour, IPointerClickHandler
{
	[SerializeField]
	RoboticFactoryScreen.ERFUpgradeItemType categoryType;

	[SerializeField]
	Image selectedBlurLeft;
	[SerializeField]
	Image selectedBlurRight;
	[SerializeField]
	Image selectedBlurInner;

	bool isSelected;

	public Action<RoboticFactoryScreen.ERFUpgradeItemType> OnClick;

	public RoboticFactoryScreen.ERFUpgradeItemType CategoryType { get { return categoryType; } }
	public bool IsSelected { get { return isSelected; } }

	void Start()
	{
	}

	void Update()
	{
	}

	/// <summary>
	/// The item never changes its own highlight on click; the owner has to call this method.
	/// </summary>
	public void SetIsSelected(bool value)
	{
		isSelected = value;

		// The three blur images are toggled as a group, so after this call they match isSelected.
		selectedBlurLeft.gameObject.SetActive(isSelected);
		selectedBlurRight.gameObject.SetActive(isSelected);
		selectedBlurInner.gameObject.SetActive(isSelected);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		OnClick.SafeInvoke(categoryType);
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}
}
