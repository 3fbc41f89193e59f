/*
 * A category button that passes its configured item type and power-up type to the callback given
 * to Init. SetIsSelected shows or hides the highlight image.
 */
using Talnotor.DataTemplates;
using System;
using UnityEngine;
using UnityEngine.UI;

public class InventoryCategoryItem : MonoBehaviour
{
	[SerializeField]
	private EItemType			categoryType = EItemType.Unknown;
	[SerializeField]
	private EPowerUpType		powerUpType = EPowerUpType.Unknown;
	[SerializeField]
	private Image				selectedImage;

	private Action<EItemType, EPowerUpType> onClickAction;

	public EItemType CategoryType
	{
		get
		{
			return categoryType;
		}
	}

	public EPowerUpType PowerUpType
	{
		get
		{
			return powerUpType;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void Init(Action<EItemType, EPowerUpType> clickAction)
	{
		this.onClickAction = clickAction;
	}

	public void SetIsSelected(bool value)
	{
		selectedImage.gameObject.SetActive(value);
	}

	public void OnBtnClick()
	{
		// Clicks made before Init are ignored.
		if (onClickAction != null)
		{
			onClickAction(categoryType, powerUpType);
		}
	}
}
