/*
 * Shows one navigation target as an icon on the HUD, with an optional distance label. Init sets
 * the target kind, elevation and location. UpdateScreenPosition projects the target onto the
 * screen, pins targets behind the camera to the bottom edge, and clamps the mark inside its
 * parent's rect. Equals lets the HUD match marks to map objects by type and subtype.
 */
using MapzenGo.Helpers;
using MapzenGo.Models;
using Talnotor.DataTemplates;
using System;
using UnityEngine;
using UnityEngine.UI;





public class NavigationMark : MonoBehaviour
{

	public Vector2d Location { get; protected set; }
	public EMapObjectType TrackedType { get; protected set; }
	public int TrackedSubtype { get; protected set; }
	/// <summary>
	/// Recomputed on every read from the player's current location, so it moves as the player
	/// moves.
	/// </summary>
	public double Distance
	{
		get
		{
			Vector2d loc = ConnectionServicesManager.Instance.CurrentLocation;
			return GM.GetDistance(loc, Location);
		}
	}

	[SerializeField] protected Image iconImage;
	[SerializeField] protected Text distanceText;

	protected Camera navCam;
	protected Canvas drawCanvas;
	protected RectTransform drawTransform;
	protected Vector3 curWorldPos;
	protected Vector3 dstWorldPos;
	protected float elevation;

	protected Vector2 centerOffset = Vector2.zero;

	//** Public methods

	public void Init(NavigationSettings.NavigationData cfg, Vector2 location, Canvas cnv, bool showDistance)
	{
		drawCanvas = cnv;
		TrackedType = cfg.ObjectType;
		TrackedSubtype = cfg.SubType;
		elevation = cfg.MarkElevation;

		SetTrackingData(location);
		SetDistanceVisibility(showDistance);
		SetIcon(cfg.Icon);
	}

	public void SetIcon(Sprite icon)
	{
		if (iconImage != null)
			iconImage.sprite = icon;
	}

	public void SetDistance(double dst)
	{
		if (distanceText != null)
			distanceText.text = string.Format((dst > 1000) ? "{0:F1} km" : "{0:F0} m", (dst > 1000) ? dst / 1000 : dst);
	}

	public void SetDistanceVisibility(bool visible)
	{
		if (distanceText != null)
			distanceText.enabled = visible;
	}

	public void SetTrackingData(Vector2 loc)
	{
		SetTrackingData(new Vector2d(loc.x, loc.y));
	}

	/// <summary>
	/// Changing the target also refreshes the distance label right away.
	/// </summary>
	public void SetTrackingData(Vector2d loc)
	{
		this.Location = loc;
		UpdateDistance();
	}

	public void SetVisible(bool visible)
	{
		this.gameObject.SetActive(visible);
	}

	public void UpdateScreenPosition()
	{
		// Reads the main camera again on every call.
		navCam = Camera.main;

		// drawTransform is set only in Start, so before then just the distance label is refreshed.
		if (drawTransform != null && navCam != null && drawCanvas != null)
		{
			RectTransform myRect = transform as RectTransform;
			Vector3 playerPos = GM.LocationToWorldPosition(ConnectionServicesManager.Instance.CurrentLocation);
			Vector3 targetPos = GM.LocationToWorldPosition(Location);

			Vector3 tgtDir = Vector3.ProjectOnPlane(targetPos - playerPos, Vector3.up);
			Vector3 camDir = Vector3.ProjectOnPlane(navCam.transform.forward, Vector3.up);

			targetPos.y = elevation;
			// The projected point sits at the configured elevation, and dividing by the scale
			// factor turns pixels into canvas units.
			Vector3 newPos = navCam.WorldToScreenPoint(targetPos) / drawCanvas.scaleFactor;
			float ang = Vector3.Angle(tgtDir, camDir);

			Vector2 maxPos = new Vector2(drawTransform.rect.width, drawTransform.rect.height);
			// A target more than 120 degrees from the camera's flattened forward direction is
			// behind it, so the mark drops to the bottom edge with x mirrored.
			if (ang > 120)
			{
				newPos.y = 0;
				newPos.x = maxPos.x - newPos.x;
			}

			float halfW = myRect.sizeDelta.x * 0.5f, halfH = myRect.sizeDelta.y * 0.5f;
			// Clamps so the whole mark stays inside the parent: with width 1080 and a 100-wide
			// mark, x 1050 becomes 1030 and x 20 becomes 50.
			newPos.x = (newPos.x + halfW > maxPos.x) ? maxPos.x - halfW : (newPos.x > halfW) ? newPos.x : halfW;
			newPos.y = (newPos.y + halfH > maxPos.y) ? maxPos.y - halfH : (newPos.y > halfH) ? newPos.y : halfH;

			myRect.anchoredPosition = newPos;
		}
		UpdateDistance();
	}

	public void UpdateDistance()
	{
		SetDistance(Distance);
	}

	//** MonoBehaviour

	void Start()
	{
		drawTransform = transform.parent.GetComponent<RectTransform>();
	}

	//** System.Object

	public override bool Equals(System.Object obj)
	{
		// Resources and structures must match the subtype too; other map object types match on
		// type alone.
		if (obj is MapObject)
		{
			MapObject mapObject = obj as MapObject;
			if (TrackedType == mapObject.Type)
				switch (TrackedType)
				{
					case EMapObjectType.Resource:
						return (int)(mapObject as MapResource).ResType == TrackedSubtype;
					case EMapObjectType.Structure:
						return (int)(mapObject as MapStructure).StructureType == TrackedSubtype;
					default:
						return true;
				}
			return false;
		}
		return base.Equals(obj);
	}
}
