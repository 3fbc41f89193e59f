/*
 * Shows one robot in detail: name, charge, level progress, wins and losses, site picture, element
 * colors and a 3D model the user can turn by dragging. UpdateByData takes generic data, keeps it
 * only if it is a Robot and fills every part from it, while Clear destroys the model and hides the
 * text groups. Element colors and sprites come from ElementsSettings, and the model prefab is
 * chosen from robot settings by element and type.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BigRobotView : MonoBehaviour, IDragHandler
{
	[SerializeField]
	protected List<SiteImage>		siteImages;
	[SerializeField]
	protected GameObject			robotNameRoot;
	[SerializeField]
	protected GameObject			robotChargeRoot;
	[SerializeField]
	protected GameObject			robotLevelRoot;
	[SerializeField]
	protected GameObject			battleStatsRoot;
	[SerializeField]
	protected GameObject			siteIconRoot;
	[SerializeField]
	protected Text					wonValueText;
	[SerializeField]
	protected Text					lostValueText;
	[SerializeField]
	protected Image					siteImage;
	[SerializeField]
	protected Text					titleText;
	[SerializeField]
	protected Image					chargeImage;
	[SerializeField]
	protected Text					chargeText;
	[SerializeField]
	protected Image					levelValueImage;
	[SerializeField]
	protected Text					levelText;
	[SerializeField]
	protected Image					blurRobotImage;
	[SerializeField]
	protected Image					blurElementImage;
	[SerializeField]
	protected Image					elementImage;
	[SerializeField]
	protected GameObject			robotModelRoot;
	[SerializeField]
	private ElementsSettings		elementsSettings;
	[SerializeField]
	private BattleRobotData			robotsSettings;
	protected Talnotor.DataTemplates.Robot		robotData;
	private GameObject				robotModel;

	void Start()
	{
	}

	void Update()
	{

	}

	/// <summary>
	/// Clear leaves robotData set, so GetData and GetRobotData still return the last robot.
	/// </summary>
	public void Clear()
	{
		if (this.robotModel != null)
		{
			Destroy(this.robotModel);
			this.robotModel = null;
		}

		blurRobotImage.color = Color.white;
		robotNameRoot.SetActive(false);
		robotChargeRoot.SetActive(false);
		robotLevelRoot.SetActive(false);
		// Battle stats and site icon are optional in the layout, so they are checked before use.
		if (this.battleStatsRoot != null)
		{
			this.battleStatsRoot.SetActive(false);
		}
		if (this.siteIconRoot != null)
		{
			this.siteIconRoot.SetActive(false);
		}
	}

	protected void SetTitle(string text)
	{
		this.titleText.text = text;
	}

	protected void SetCharge(int curCharge, int maxCharge)
	{
		// The fill is the fraction of full charge: 3 of 10 gives 0.3 and the text "3/10".
		this.chargeImage.fillAmount = ((float) curCharge)/maxCharge;
		this.chargeText.text = curCharge + "/" + maxCharge;
	}

	protected void SetBattleStat(int wonValue, int lostValue)
	{
		// Both texts must be set for either to be written.
		if (this.wonValueText == null || this.lostValueText == null)
		{
			return;
		}

		this.wonValueText.text = wonValue.ToString();
		this.lostValueText.text = lostValue.ToString();
	}

	public Talnotor.DataTemplates.Robot GetRobotData()
	{
		return this.robotData;
	}

	private void SetLevelValue(Talnotor.DataTemplates.Robot robot)
	{
		// Progress is measured within the current level: with XPPrev 100, XPNext 200 and XP 150
		// the bar is half full; a gap of zero or less shows it full.
		float denominator = (robot.XPNext - robot.XPPrev);
		float numerator = (robot.XP - robot.XPPrev);
		this.levelValueImage.fillAmount = (denominator > 0) ? (numerator / denominator) : 1.0f;
		this.levelText.text = string.Format(LocalizationManager.GetLocalizedString("screen.all.level.label"), robot.Level.ToString());
	}

	private void AddRobotModel()
	{
		if (this.robotModel != null)
		{
			Destroy(this.robotModel);
			this.robotModel = null;
		}

		// Any earlier model is destroyed above, so only one model sits under robotModelRoot.
		GameObject model = Instantiate(robotsSettings.GetRobotModel(this.robotData.Element, this.robotData.Type));
		// Passing false keeps local values, and position and scale are then reset to sit at the
		// root's origin.
		model.transform.SetParent(this.robotModelRoot.transform, false);
		model.transform.localPosition = Vector3.zero;
		model.transform.localScale = Vector3.one;
		this.SetLayerRecursively(model, LayerMask.NameToLayer("UI"));
		this.robotModel = model;
	}

	private void SetLayerRecursively(GameObject go, int layerNumber)
	{
		if (go == null) return;
		go.layer = layerNumber;

		// The child search includes inactive objects and the root itself, so the whole hierarchy
		// ends up on the layer.
		foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
		{
			trans.gameObject.layer = layerNumber;
		}
	}

	private void SetSiteImage(ESiteType siteType)
	{
		if (this.siteImage == null)
		{
			return;
		}

		// The first entry for the site type is used; with none, the previous sprite stays.
		var siteImage = this.siteImages.Find(x => x.siteType == siteType);
		if (siteImage != null)
		{
			this.siteImage.sprite = siteImage.siteTexture;
		}
	}

	public virtual void UpdateByData(BaseData data)
	{
		// Data that is not a Robot clears robotData and returns without touching the view.
		this.robotData = data as Talnotor.DataTemplates.Robot;
		if (this.robotData == null)
		{
			return;
		}

		this.robotNameRoot.SetActive(true);
		this.robotChargeRoot.SetActive(true);
		this.robotLevelRoot.SetActive(true);
		if (this.battleStatsRoot != null)
		{
			this.battleStatsRoot.SetActive(true);
		}
		if (this.siteIconRoot != null)
		{
			this.siteIconRoot.SetActive(true);
		}

		this.blurRobotImage.color = this.elementsSettings.GetColor(this.robotData.Element);
		this.blurElementImage.color = this.elementsSettings.GetColor(this.robotData.Element);
		this.elementImage.sprite = this.elementsSettings.GetSprite(this.robotData.Element);
		SetLevelValue(this.robotData);
		this.SetTitle(this.robotData.Name);
		this.SetCharge(this.robotData.Charge, this.robotData.MaxCharge);
		this.SetSiteImage(this.robotData.Site.SiteType);
		this.SetBattleStat(this.robotData.Stats.Wins, this.robotData.Stats.Loses);
		this.AddRobotModel();
		// Each update turns the model root back to face 180 degrees around Y, undoing any earlier
		// drag.
		Quaternion q = this.robotModelRoot.transform.localRotation;
		q.eulerAngles = new Vector3(0, 180, 0);
		this.robotModelRoot.transform.localRotation = q;
	}

	public virtual BaseData GetData()
	{
		return robotData;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (this.robotModel != null)
		{
			Quaternion q = this.robotModelRoot.transform.localRotation;
			Vector3 euler = q.eulerAngles;
			// Horizontal drag turns the model around Y: a drag of 10 pixels to the right takes 10
			// degrees off the angle.
			euler.y -= eventData.delta.x;
			q.eulerAngles = euler;
			this.robotModelRoot.transform.localRotation = q;
		}
	}

	/// <summary>
	/// Pairs a site type with the sprite shown for it, set in the inspector.
	/// </summary>
	[Serializable]
	public class SiteImage
	{
		public ESiteType siteType;
		public Sprite siteTexture;
	}
}
