/*
 * Keeps on-screen navigation marks pointing at the map objects listed in the tracking settings. On
 * start it builds a stretched panel under the marks canvas, polls until the map object manager
 * exists, and subscribes to its new-tiles event; each event reloads the object list and creates or
 * retargets marks. FixedUpdate refreshes marks from that cached list, and LateUpdate shows, hides
 * and places them on screen. A real-time MatchReady packet pauses tracking, and after MatchEnd the
 * next scene load reloads objects and resumes it.
 */
using MapzenGo.Helpers;
using MapzenGo.Models;
using MapzenGo.Models.Plugins;
using Talnotor.DataTemplates;
using Talnotor.Responses;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;





public class NavigationHUD : MonoBehaviour
{
	[SerializeField] protected Canvas marksLayer;
	[SerializeField] protected NavigationSettings settings;

	/// <summary>
	/// Marks created by UpdateNavMarks; there is at most one per settings kind, and every frame
	/// LateUpdate shows, hides or positions each of them.
	/// </summary>
	protected List<NavigationMark> trackedObjects = new List<NavigationMark>();
	protected List<MapObject> mapObjects = new List<MapObject>();
	protected Coroutine mapWaiter = null;
	/// <summary>
	/// Used as a flag set: the "onNewTiles" key marks that the tile callback is already subscribed.
	/// </summary>
	protected Dictionary<string, object> innerVars = new Dictionary<string, object>();
	protected RectTransform navPanel;
	/// <summary>
	/// Subtypes of the Base entries in the settings, rebuilt on each tile load and read as
	/// EBaseType values.
	/// </summary>
	protected int[] trackBase;
	/// <summary>
	/// Stays false from MatchReady until the scene loaded after MatchEnd; trackingShow records
	/// whether marks are shown, so the hide-all step runs once per navigator switch-off.
	/// </summary>
	protected bool tracking = true;
	protected bool trackingShow = true;

	//** Unity methods

	void Start()
	{
		// CreateMark parents marks to navPanel, so the panel must exist before any tile event
		// arrives.
		PrepareNavPanel();
		if (mapWaiter == null)
			mapWaiter = StartCoroutine(WaitForMapManager());
		// Removed in OnDestroy so packets stop reaching a destroyed HUD.
		GameSparksManager.RTPacketListner += OnRTPacket;
	}

	void OnDestroy()
	{
		GameSparksManager.RTPacketListner -= OnRTPacket;
	}

	//** Private methods

	void SetCallbacks()
	{
		// The key check keeps a second call from subscribing OnNewMapObjects twice.
		if (MapObjectManager.Instance != null && !innerVars.ContainsKey(@"onNewTiles"))
		{
			innerVars[@"onNewTiles"] = true;
			MapObjectManager.Instance.onNewTilesLoaded += OnNewMapObjects;
		}
	}

	IEnumerator WaitForMapManager()
	{
		while (MapObjectManager.Instance == null)
		{
			// Polls once per physics step until the manager singleton exists.
			yield return new WaitForFixedUpdate();
		}
		SetCallbacks();
	}

	void OnNewMapObjects()
	{
		MapObjectManager mom = MapObjectManager.Instance;
		EMapObjectType[] types = settings.TrackingSettings.Select(x => x.ObjectType).ToArray();
		trackBase = settings.TrackingSettings.Where(x => x.ObjectType == EMapObjectType.Base).Select(y => y.SubType).ToArray();
		mapObjects = mom.GetMapObjects(types);

		UpdateNavMarks(mapObjects);
	}

	/// <summary>
	/// Creates a mark when none exists yet for this kind; otherwise moves the mark to this location
	/// only if it is nearer than the mark's current target, so each mark ends up on the nearest
	/// object of its kind. Example: a mark at 500 m is moved by an object at 300 m and left alone
	/// by one at 800 m.
	/// </summary>
	void UpdateNavMarks(NavigationMark tracker, EMapObjectType type, int subType, Vector2 location, Vector2 mainLocation)
	{
		if (tracker == null)
		{
			NavigationSettings.NavigationData data = GetData(type, subType);
			// Kinds with no settings entry get no mark.
			if (data != null)
			{
				tracker = CreateMark(data, location);
				tracker.SetVisible(GameData.Instance.EnabledNavigator);
				trackedObjects.Add(tracker);
			}
		}
		else
		{
			double length = GM.GetDistance(mainLocation, location);
			if (length < tracker.Distance)
				tracker.SetTrackingData(location);
		}
	}

	/// <summary>
	/// A null or empty object list skips everything, the home bases included.
	/// </summary>
	void UpdateNavMarks(List<MapObject> objects)
	{
		if (ConnectionServicesManager.Instance != null && objects != null && objects.Count > 0)
		{
			Vector2 myLoc = ConnectionServicesManager.Instance.CurrentLocation;
			foreach (int sub in trackBase)
			{
				HomeBaseData hb = HomeBasePlugin.Instance.GetHomeBaseData((EBaseType)sub);
				// Every base subtype is matched against the first Base mark found, so all bases
				// share one mark that follows the nearest base.
				if (hb != null)
					UpdateNavMarks(trackedObjects.Find((mark) => mark.TrackedType == EMapObjectType.Base),
						EMapObjectType.Base, sub, hb.Position.ToVector2(), myLoc);
			}

			if (objects != null)
				objects.ForEach(x => UpdateNavMarks(
					trackedObjects.Find((mark) => mark.Equals(x)), x.Type, GetSubType(x), x.Location, myLoc));
		}
	}

	NavigationSettings.NavigationData GetData(EMapObjectType type, int subType)
	{
		return settings.TrackingSettings.Find(
			x => x.ObjectType == type && subType == x.SubType);
	}

	/// <summary>
	/// Types other than resources and structures return -1, so their settings entries need SubType
	/// -1 to match in GetData.
	/// </summary>
	int GetSubType(MapObject obj)
	{
		switch (obj.Type)
		{
			case EMapObjectType.Resource:
				return (int)(obj as MapResource).ResType;

			case EMapObjectType.Structure:
				return (int)(obj as MapStructure).StructureType;

			default:
				return -1;
		}
	}

	//** Unity methods

	void LateUpdate()
	{
		if (tracking && GameData.Instance.EnabledNavigator)
		{
			trackingShow = true;
			trackedObjects.ForEach(x =>
			{
				// Marks closer than MarksHideoutDistance are hidden and are not repositioned.
				if (settings.HideMarksNearTarget && x.Distance < settings.MarksHideoutDistance)
					x.SetVisible(false);
				else
				{
					x.SetVisible(true);
					x.UpdateScreenPosition();
				}
			});
		}
		else if (tracking && trackingShow)
		{
			// The navigator was switched off while tracking, so every mark is hidden once.
			trackedObjects.ForEach(x => x.SetVisible(false));
			trackingShow = false;
		}
	}

	void FixedUpdate()
	{
		if (tracking && GameData.Instance.EnabledNavigator)
			UpdateNavMarks(mapObjects);
	}

	void PrepareNavPanel()
	{
		GameObject panel = new GameObject("NavPanel");
		if (panel != null)
		{
			panel.transform.SetParent(marksLayer.transform);
			navPanel = panel.AddComponent<RectTransform>();
			navPanel.localScale = Vector3.one;
			navPanel.anchorMin = Vector2.zero;
			navPanel.anchorMax = Vector2.one;
			navPanel.offsetMin = Vector2.zero;
			navPanel.offsetMax = Vector2.zero;
			navPanel.localPosition = new Vector3(0, 0, -1);
			// Uses the height from the full stretch just applied: a 1920-unit-tall parent gives a
			// panel 1485 units tall, starting 205 below the top and leaving 230 at the bottom.
			navPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 205, navPanel.rect.height - 205 - 230);
		}
	}

	NavigationMark CreateMark(NavigationSettings.NavigationData data, Vector2 location)
	{
		// Parenting to navPanel is what lets the mark's Start use navPanel as its drawing area.
		NavigationMark mark = Instantiate(data.Prefab, navPanel);
		mark.transform.localScale = Vector3.one;
		mark.Init(data, location, marksLayer, settings.ShowDistanceTips);
		return mark;
	}

	void OnRTPacket(GameSparks.RT.RTPacket packet)
	{
		switch ((ERTCodes)packet.OpCode)
		{
			case ERTCodes.MatchReady:
				tracking = false;
				trackedObjects.ForEach(x => x.SetVisible(false));
				break;

			case ERTCodes.MatchEnd:
				// Tracking resumes only after the next scene has loaded.
				SceneManager.sceneLoaded += OnSceneLoaded;
				break;
		}
	}

	void OnSceneLoaded(Scene scn, LoadSceneMode mode)
	{
		// Unsubscribes first so the handler runs for one scene load only.
		SceneManager.sceneLoaded -= OnSceneLoaded;
		OnNewMapObjects();
		tracking = true;
	}

}
