/*
 * Keeps server-fed map objects in step with the player's GPS position. Init and Update call
 * GetTilesObjects, which requests tiles for a square of radiusForObjects around the current
 * location. OnGetTiles stores the reply in dataTilesObjects; UpdateObjects then destroys scene
 * tiles missing from it, and CreateTiles spawns pooled views under a new root per tile.
 * tilesOnScene and objectsOnScene, keyed by tile id, record what is spawned and let collect
 * callbacks find views by tile and object id. Home base and nomad market data are fetched after
 * login and handed to their plugins, and collect requests end in toasts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using Talnotor.Responses;
using MapzenGo.Helpers;
using MapzenGo.Models;
using MapzenGo.Models.Settings;
using MapzenGo.Models.Plugins;
using PathologicalGames;

public class MapObjectManager : MonoBehaviour
{
    /// <summary>
    /// When false, Update and GetTilesObjects return early and CreateTileObjects builds nothing;
    /// views already spawned are not removed by these checks.
    /// </summary>
    public bool IsEnabled = true;

    public GameObject itemPrefab;
    public GameObject portalPrefab;
    public GameObject resourcePrefab;
    public GameObject structurePrefab;
    public GameObject robotPrefab;
    public GameObject neutralRobotPrefab;
    public GameObject nomadMarketPrefab;

    /// <summary>
    /// Radius of the circle around the avatar on which CreateNeutralRobot places the neutral robot.
    /// </summary>
    public float neutralRobotDistance = 150; // Meters Mercator

    public float distanceForUpdate = 200; // Meters Mercator
    /// <summary>
    /// Half the side of the requested square: 500 gives a 1000 by 1000 box centred on the player.
    /// </summary>
    public float radiusForObjects = 500; // Meters Mercator

    /// <summary>
    /// Backing delegate for onNewTilesLoaded, invoked each time OnGetTiles reaches its end with a
    /// non-null reply.
    /// </summary>
    private System.Action newTilesEvent;
    public event System.Action onNewTilesLoaded
    {
        add
        {
            // Removing before adding keeps a handler from being registered twice. A subscriber
            // that arrives once isInitialized is set is also called at once, so it does not wait
            // for the next reply.
            newTilesEvent -= value;
            newTilesEvent += value;

            if (isInitialized)
            {
                ActionHelpers.SafeInvoke(value);
            }
        }
        remove
        {
            newTilesEvent -= value;
        }
    }

    public SpawnPool MapObjectsPool { get; private set; }

    /// <summary>
    /// Latest tile reply, mapping tile id to its objects; null until the first non-null reply. It
    /// is the wanted set when syncing the scene, and GetMapObjects reads it.
    /// </summary>
    private IDictionary<string, IList<MapObject>> dataTilesObjects = null;

    private Transform mapObjectsHost;
    public Transform MapObjectsHost
    {
        get { return mapObjectsHost; }
    }

    /// <summary>
    /// Tile id to the root transform built for it. A key here means the tile counts as built, so
    /// CreateTiles skips it.
    /// </summary>
    private Dictionary<string, Transform> tilesOnScene = new Dictionary<string, Transform>();
    public Dictionary<string, Transform> TilesOnScene { get { return tilesOnScene; } }

    /// <summary>
    /// Views spawned per tile, used for despawning and for lookups by object id. NPC entries and
    /// robots that returned null are not listed.
    /// </summary>
    private Dictionary<string, List<MapObjectView>> objectsOnScene =  new Dictionary<string, List<MapObjectView>>();

    /// <summary>
    /// Set true after the first tile reply, even a null one; until then Update does not poll. Init
    /// sets it back to false.
    /// </summary>
    private bool isInitialized = false;
    /// <summary>
    /// Centre of the last tile request in the converted units that Update compares with
    /// distanceForUpdate; only GetTilesObjects sets it.
    /// </summary>
    private Vector2 lastPosition = new Vector2();

    /// <summary>
    /// Records that UpdateBasePosition showed the global waiting screen, so that OnGetBasePosition
    /// hides it once.
    /// </summary>
    private bool updateBasePosShowWaiting = false;

    public static MapObjectManager Instance
    {
        get { return instance; }
        private set { instance = value; }
    }

    private static MapObjectManager instance;

    void Awake()
    {
        // Only the first instance becomes the singleton; later ones keep running but are
        // unreachable through Instance.
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        mapObjectsHost = transform;
        // The pool is found by name; every tile view and the neutral robot are spawned from it and
        // despawned back into it.
        MapObjectsPool = PoolManager.Pools["MapObjectsPool"];
    }

    void Update ()
    {
        if (isInitialized == false || !IsEnabled)
        {
            return;
        }

        Vector2 newPosition = GPSManager.Instance.CurrentLocation;

        newPosition = GM.LatLonToMeters(newPosition.x, newPosition.y).ToVector2();

        // Movement is measured from the centre of the last request. With distanceForUpdate 200,
        // drifting 250 away triggers a refetch, while 150 does not.
        if ((lastPosition - newPosition).magnitude > distanceForUpdate)
        {
            GetTilesObjects();
        }
    }

    public void SetHomeLocation()
    {
        WaitingScreenManager.ShowGlobal();
        // The waiting screen is hidden inside the callback after the reply is handled, whether or
        // not the save succeeded.
        GameSparksManager.Instance.SaveBasePosition(GPSManager.Instance.CurrentLocation, (bool success, GameSparks.Core.GSData data)=>{

            OnSaveBasePosition(success, data);

            WaitingScreenManager.HideGlobal();
        });
    }

    private void OnSaveBasePosition(bool success, GameSparks.Core.GSData data)
    {
        if (success)
        {
            // Existing personal base data is reused so that Parse updates it in place; otherwise a
            // new object is filled. A failed save leaves the placed base as it is.
            HomeBaseData homeBaseData = HomeBasePlugin.Instance.GetHomeBaseData(EBaseType.Personal);
            
            if (homeBaseData == null)
            {
                homeBaseData = new HomeBaseData();
            }

            homeBaseData.Parse(data);

            HomeBasePlugin.Instance.PlaceBaseObject(homeBaseData);
        }
    }

    /// <summary>
    /// Returns the first view on the tile whose object id matches. It returns null when the tile
    /// has no view list or no view matches.
    /// </summary>
    public MapObjectView GetMapObjectView(string tileId, string objectId)
    {
        List<MapObjectView> list;

        if (objectsOnScene.TryGetValue(tileId, out list))
        {
            return list.Find(mov => { return mov.GetObjectId() == objectId; });
        }

        return null;
    }

    public void Init()
    {
        // Resetting the flag stops Update from polling until this request's reply arrives.
        isInitialized = false;
        GetTilesObjects();

        // Update base positions
        GameSparksManager.OnLogin += () => {
            UpdateBasePosition();
            UpdateNomadMarketPosition();
        };
    }

    public void UpdateMapObjects()
    {
        GetTilesObjects();
    }

    public void UpdateBasePosition(bool showWaitingScreen = false)
    {
        if (showWaitingScreen)
        {
            // Only true is stored, so a later call without the screen does not cancel a pending
            // hide.
            updateBasePosShowWaiting = showWaitingScreen;
            WaitingScreenManager.ShowGlobal();
        }

        GameSparksManager.Instance.GetBaseInfo(OnGetBasePosition);
    }

    public void UpdateNomadMarketPosition()
    {
        GameData.Instance.UpdatePlayerData();
        GameData.Instance.GetPlayerData(OnGetPlayerData);
    }

    void OnGetBasePosition(GetBaseDataResponse response)
    {
        if (updateBasePosShowWaiting)
        {
            updateBasePosShowWaiting = false;
            WaitingScreenManager.HideGlobal();
        }

        // An error or an empty list only logs; bases already placed stay where they are.
        if (response.HasErrors || response.Locations.Count == 0)
        {
            Debug.Log("[MapObjectManager::OnGetBasePosition]: " + "No Bases found: ");
        }
        else
        {
            foreach (HomeBaseData bD in response.Locations)
            {
                // Each valid base of any type is placed. A personal base that is present but
                // invalid prompts the player, and confirming calls SetHomeLocation with the
                // current GPS position.
                if (bD != null && bD.IsValid)
                {
                    Debug.Log("[MapObjectManager::OnGetBasePosition]: " + "Base position: " + bD.Position.ToString() + " Type: " + bD.Type.ToString());
                    HomeBasePlugin.Instance.PlaceBaseObject(bD);
                }
                else if (bD != null && bD.Type == EBaseType.Personal && !bD.IsValid)
                {
                    ScreensManager.ShowOneButtonPopup("Home Base Location", "The base will be set in your current position. You can change it later.", OnConfirmFirstSetBase);
                }
            }
        }
    }

    private void OnConfirmFirstSetBase(bool value)
    {
        if (value)
        {
            Instance.SetHomeLocation();
        }
    }

    void OnGetPlayerData(PlayerDataResponse response)
    {
        // A missing response or a missing market only logs, and the market currently shown stays
        // unchanged.
        if (response == null)
        {
            Debug.Log("[MapObjectManager::OnGetPlayerData]: " + "No PlayerData ");
            return;
        }

        if (response.NomadMarket == null)
        {
            Debug.Log("[MapObjectManager::OnGetPlayerData]: " + "No NomadMarket ");
            return;
        }

        Debug.Log("[MapObjectManager::OnGetPlayerData]: " + "Nomad market update");
        NomadMarketPlugin.Instance.UpdateNomadMarket(response.NomadMarket);
    }

    void GetTilesObjects()
    {
        if (IsEnabled == false)
        {
            return;
        }

        Vector2 center = GPSManager.Instance.CurrentLocation;

        // lastPosition is updated here, before the reply arrives, so Update measures movement from
        // the request point.
        lastPosition = GM.LatLonToMeters(center.x, center.y).ToVector2();

        // Corners are the centre minus and plus radiusForObjects on both axes. A centre at (x, y)
        // with 500 gives (x-500, y-500) and (x+500, y+500), which are then passed to
        // GM.MetersToLatLon.
        Vector2d posA = new Vector2d(lastPosition.x - radiusForObjects, lastPosition.y - radiusForObjects);
        Vector2d posB = new Vector2d(lastPosition.x + radiusForObjects, lastPosition.y + radiusForObjects);

        Vector2 regionBegin = GM.MetersToLatLon(posA).ToVector2();
        Vector2 regionEnd = GM.MetersToLatLon(posB).ToVector2();

        GameSparksManager.Instance.GetTilesForRegion(regionBegin, regionEnd, OnGetTiles);
    }

    private void OnGetTiles(TilesForRegionResponse tilesObjects)
    {
        // A null reply still sets isInitialized so polling can start. It keeps the previous tile
        // set and does not raise onNewTilesLoaded.
        if (tilesObjects == null || tilesObjects.Tiles == null) { isInitialized = true; return; }
        dataTilesObjects = tilesObjects.Tiles;

        // Objects are synced before subscribers run, so handlers see the new scene state.
        UpdateObjects();

        isInitialized = true;

        ActionHelpers.SafeInvoke(newTilesEvent);
    }

    private void UpdateObjects()
    {
        if (tilesOnScene != null && tilesOnScene.Count > 0)
        {
            // Ids are gathered first and destroyed afterwards because DestroyTileObjects removes
            // keys from tilesOnScene, and changing the dictionary inside its own foreach would
            // throw.
            List<string> destroyTiles = new List<string>();

            foreach (var tile in tilesOnScene)
            {
                if (!dataTilesObjects.ContainsKey(tile.Key))
                {
                    destroyTiles.Add(tile.Key);
                }
            }

            foreach (var tileID in destroyTiles)
            {
                DestroyTileObjects(tileID);
            }
        }

        // Tiles present both on the scene and in the reply are left alone; their object lists are
        // not refreshed.
        CreateTiles();
    }

    void DestroyTileObjects(string tileId)
    {
        if (tilesOnScene == null || tilesOnScene.Count == 0)
        {
            return;
        }

        Transform tileTransform = null;

        // Unknown tile ids are ignored.
        if (tilesOnScene.TryGetValue(tileId, out tileTransform))
        {
            List<MapObjectView> mapObjects;

            if (objectsOnScene.ContainsKey(tileId))
            {
                mapObjects = objectsOnScene[tileId];
                foreach (MapObjectView mapObjectView in mapObjects)
                {
                    // Only views the pool still reports as spawned are despawned, but OnDeactivate
                    // runs for every listed view.
                    if (MapObjectsPool.IsSpawned(mapObjectView.transform))
                    {
                        // Fix for destroy attached model
                        if (mapObjectView is MapItemView)
                        {
                            // An item's attached model object is despawned separately, before the
                            // item itself.
                            MapObjectsPool.Despawn((mapObjectView as MapItemView).ModelObj, MapObjectsPool.transform);
                        }

                        MapObjectsPool.Despawn(mapObjectView.transform, MapObjectsPool.transform);
                    }

                    mapObjectView.OnDeactivate();
                }

                objectsOnScene.Remove(tileId);
            }

            // The tile root is destroyed rather than pooled. Views despawned above were first
            // moved under the pool's transform, so destroying the root does not take them with it.
            GameObject.Destroy(tileTransform.gameObject);
            tilesOnScene.Remove(tileId);
        }
    }

    void DestroyAllObjects()
    {
        if (tilesOnScene == null || tilesOnScene.Count == 0)
        {
            return;
        }

        // ToList takes a copy because DestroyTileObjects removes keys during the loop.
        foreach (var tile in tilesOnScene.ToList())
        {
            DestroyTileObjects(tile.Key);
        }

        tilesOnScene.Clear();
        objectsOnScene.Clear();
    }

    void CreateTiles()
    {
        if (dataTilesObjects == null || dataTilesObjects.Count == 0)
        {
            return;
        }

        foreach (var pair in dataTilesObjects)
        {
            if (!tilesOnScene.ContainsKey(pair.Key))
            {
                // Only tile ids not yet on the scene are built.
                CreateTileObjects(pair.Key, pair.Value);
            }
        }
    }

    void CreateTileObjects(string tileId, IList<MapObject> dataMapObjects)
    {
        // A tile with no objects gets no root and no tilesOnScene entry, so CreateTiles tries it
        // again on every later reply.
        if (dataMapObjects == null || dataMapObjects.Count == 0 || IsEnabled == false)
        {
            return;
        }

        GameObject root = new GameObject(tileId);
        // The root sits at the world origin because each view gets a world position from its
        // offset to TileManager's centre. SetParent keeps that world position.
        root.transform.position = Vector3.zero;
        root.transform.SetParent(mapObjectsHost);
        // Both dictionaries get the tile id before spawning, so a tile whose objects are all
        // inactive still counts as built, with an empty list.
        tilesOnScene.Add(tileId, root.transform);
        List<MapObjectView> tileMapObjects = new List<MapObjectView>();
        objectsOnScene.Add(tileId, tileMapObjects);

        for (int i = 0; i < dataMapObjects.Count; i++)
        {
            if (!dataMapObjects[i].IsActive)
            {
                continue;
            }

            EMapObjectType type = dataMapObjects[i].Type;
            switch (type)
            {
                case EMapObjectType.Item:
                    MapItemView itemView = CreateItem(tileId, dataMapObjects[i], root);
                    tileMapObjects.Add(itemView);
                break;

                case EMapObjectType.NPC:
                    CreateNPC(tileId, dataMapObjects[i], root);
                break;

                case EMapObjectType.Portal:
                    MapPortalView portal = CreatePortal(tileId, dataMapObjects[i], root);
                    tileMapObjects.Add(portal);
                break;

                case EMapObjectType.Resource:
                    MapResourceView resource = CreateResource(tileId, dataMapObjects[i], root);
                    tileMapObjects.Add(resource);
                break;

                case EMapObjectType.Enemy:
                    MapRobotView robot = CreateRobot(tileId, dataMapObjects[i], root);
                    // CreateRobot returns null for data that is not a MapEnemy or for a prefab
                    // without MapRobotView, so only real views are tracked.
                    if (robot != null) tileMapObjects.Add(robot);
                break;

                case EMapObjectType.Structure:
                    MapStructureView structureView = CreateStructure(tileId, dataMapObjects[i], root);
                    tileMapObjects.Add(structureView);
                break;

                default:
                break;
            }
        }
    }

    MapItemView CreateItem(string tileId, MapObject dataMapObject, GameObject tileRootGo)
    {
        Transform itemTransform;
        itemTransform = MapObjectsPool.Spawn(itemPrefab);

        MapItemView itemView = itemTransform.GetComponent(typeof(MapItemView)) as MapItemView;

        // Each Create method positions its view as the location's offset from TileManager's
        // CenterInMercator. The height is then set by type: 2 for items and robots, 1.2 for
        // resources, 0 for portals and structures.
        Vector2 posInMeters = GM.LatLonToMeters(dataMapObject.Location.x, dataMapObject.Location.y).ToVector2();

        Vector3 pos = (posInMeters - MapzenGo.Models.TileManager.Instance.CenterInMercator.ToVector2()).ToVector3xz();
        pos.y = 2;
        itemView.transform.position = pos;
        itemView.transform.SetParent(tileRootGo.transform);

        // The data is downcast with as, so non-MapItem data reaches UpdateData as null.
        itemView.UpdateData(tileId, dataMapObject as MapItem);

        return itemView;
    }

    void CreateNPC(string tileId, MapObject dataMapObjects, GameObject tileRootGo)
    {

    }

    MapPortalView CreatePortal(string tileId, MapObject dataMapObject, GameObject tileRootGo)
    {
        // This is a direct cast, so data of another class throws InvalidCastException. That ends
        // the loop in CreateTileObjects after the tile was already registered.
        var portalObject = (MapPortal)dataMapObject;

        Transform portalTransform;
        portalTransform = MapObjectsPool.Spawn(portalPrefab);

        MapPortalView portalView = portalTransform.GetComponent(typeof(MapPortalView)) as MapPortalView;

        Vector2 posInMeters = GM.LatLonToMeters(dataMapObject.Location.x, dataMapObject.Location.y).ToVector2();

        Vector3 pos = (posInMeters - MapzenGo.Models.TileManager.Instance.CenterInMercator.ToVector2()).ToVector3xz();
        pos.y = 0;
        portalView.transform.position = pos;
        portalView.transform.SetParent(tileRootGo.transform);

        portalView.UpdateData(tileId, portalObject);
        return portalView;
    }

    MapResourceView CreateResource(string tileId, MapObject dataMapObject, GameObject tileRootGo)
    {
        var resourceObject = (MapResource)dataMapObject;

        Transform resourceTransform;
        resourceTransform = MapObjectsPool.Spawn(resourcePrefab);

        MapResourceView resourceView = resourceTransform.GetComponent(typeof(MapResourceView)) as MapResourceView;

        Vector2 posInMeters = GM.LatLonToMeters(dataMapObject.Location.x, dataMapObject.Location.y).ToVector2();

        Vector3 pos = (posInMeters - MapzenGo.Models.TileManager.Instance.CenterInMercator.ToVector2()).ToVector3xz();
        pos.y = 1.2f;
        resourceView.transform.position = pos;
        resourceView.transform.SetParent(tileRootGo.transform);

        resourceView.UpdateData(tileId, resourceObject);

        return resourceView;
    }

    MapRobotView CreateRobot(string tileId, MapObject dataMapObject, GameObject tileRootGo)
    {
        var enemyObject = dataMapObject as MapEnemy;

        if (enemyObject == null)
        {
            return null;
        }

        Transform robotTransform;
        robotTransform = MapObjectsPool.Spawn(robotPrefab);

        MapRobotView robotView = robotTransform.GetComponent<MapRobotView>();

        if (robotView == null)
        {
            // A robot prefab without the view component is sent straight back to the pool.
            MapObjectsPool.Despawn(robotTransform, MapObjectsPool.transform);

            return null;
        }

        Vector2 posInMeters = GM.LatLonToMeters(dataMapObject.Location.x, dataMapObject.Location.y).ToVector2();

        Vector3 pos = (posInMeters - MapzenGo.Models.TileManager.Instance.CenterInMercator.ToVector2()).ToVector3xz();
        pos.y = 2;
        robotView.transform.position = pos;
        robotView.transform.SetParent(tileRootGo.transform);

        robotView.UpdateData(tileId, enemyObject);

        return robotView;
    }

    public MapNeutralRobotView CreateNeutralRobot()
    {
        Transform robotTransform;
        robotTransform = MapObjectsPool.Spawn(neutralRobotPrefab);

        MapNeutralRobotView robotView = robotTransform.GetComponent<MapNeutralRobotView>();
        if (robotView == null)
        {
            return null;
        }
        // Only one neutral robot is tracked: a second call replaces the reference, and
        // DeleteNeutralRobot despawns only the latest.
        mapNeutralRobotView = robotView;

        Vector2 selfPos = PlayerAvatar.Instance.Position;


        // The robot goes on a circle of radius neutralRobotDistance around the avatar at a random
        // angle. With distance 150 and an angle of 90 degrees, an avatar at (x, y) yields (x, 2, y
        // + 150).
        float angle = UnityEngine.Random.Range(0f, 380f) * Mathf.Deg2Rad;

        float tx = selfPos.x + neutralRobotDistance * Mathf.Cos(angle);
        float ty = selfPos.y + neutralRobotDistance * Mathf.Sin(angle);

        // Parented to the manager rather than a tile, so tile syncing never despawns it.
        robotView.transform.SetParent(this.transform);
        robotView.transform.position = new Vector3(tx, 2, ty);

        return robotView;
    }

    public void DeleteNeutralRobot()
    {
        if (mapNeutralRobotView != null)
        {
            MapObjectsPool.Despawn(mapNeutralRobotView.transform, MapObjectsPool.transform);
            mapNeutralRobotView = null;
        }
    }

    /// <summary>
    /// Neutral robot from the latest CreateNeutralRobot call; DeleteNeutralRobot clears it.
    /// </summary>
    MapNeutralRobotView mapNeutralRobotView;

    MapStructureView CreateStructure(string tileId, MapObject dataMapObject, GameObject tileRootGo)
    {
        var structureObject = (MapStructure)dataMapObject;

        Transform structureTransform;
        structureTransform = MapObjectsPool.Spawn(structurePrefab);

        MapStructureView structureView = structureTransform.GetComponent(typeof(MapStructureView)) as MapStructureView;

        Vector2 posInMeters = GM.LatLonToMeters(dataMapObject.Location.x, dataMapObject.Location.y).ToVector2();

        Vector3 pos = (posInMeters - MapzenGo.Models.TileManager.Instance.CenterInMercator.ToVector2()).ToVector3xz();
        pos.y = 0;
        structureView.transform.position = pos;
        structureView.transform.SetParent(tileRootGo.transform);

        structureView.UpdateData(tileId, structureObject);

        return structureView;
    }

    // Resource Object Pick Up
    public void CollectResourceObject(MapResourceView resourceView)
    {
        if (resourceView == null)
        {
            return;
        }

        // The view stays visible until the server replies; OnResourceCollect hides it on success.
        GameSparksManager.Instance.CollectResource(resourceView.TileId, resourceView.Data.Id, OnResourceCollect);
    }

    public List<MapObject> GetMapObjects(params EMapObjectType[] types)
    {
        // Reads the stored reply, not the scene, so inactive objects are included. Calling it with
        // no types returns an empty list.
        List<MapObject> resources = new List<MapObject>();

        if (dataTilesObjects != null)
        {
            foreach (var tile in dataTilesObjects)
            {
                resources.AddRange(tile.Value.Where(x => types.Contains(x.Type)));
            }
        }

        return resources;
    }

    private void OnResourceCollect(CollectResourceResponse response)
    {
        // Success needs a non-null response whose Collected is true.
        if (response != null && response.Collected == true && response.Collected.HasValue)
        {
            Debug.Log("[MapObjectManager::OnResourceCollect] Resource collected id: " + response.ResId);

            // The view is found from the tile and id in the response. If it is gone from the
            // scene, the toast is skipped but OnResourceColected still runs.
            MapObjectView objectView = GetMapObjectView(response.TileId, response.ResId);

            if (objectView != null)
            {
                MapResourceView mapResourceView = objectView as MapResourceView;
                if (mapResourceView != null)
                {
                    // ResType is lowercased into the key, so a value named X becomes currency.x. A
                    // count of 3 then reads as the localized "collected" text, then x3, then the
                    // currency name.
                    var key = string.Format("currency.{0}", mapResourceView.Data.ResType.ToString().ToLower());
                    string toastText = string.Format("{0}: x{1} {2}", LocalizationManager.GetLocalizedString("screen.all.collected"), response.Count, LocalizationManager.GetLocalizedString(key));
                    ScreensManager.ShowToast(toastText, ScreensManager.EPopupLayer.Map);
                    objectView.Hide();
                }
            }

            GameMapManager.Instance.OnResourceColected();
        }
        else
        {
            Debug.LogWarning("[MapAvatar::OnResourceCollect] Resource not collected id: " + response?.ResId);
        }
    }

    // Item Object Pick Up
    public void CollectItemObject(MapItemView itemView)
    {
        if (itemView == null)
        {
            return;
        }

        GameSparksManager.Instance.CollectItem(itemView.TileId, itemView.Data.Id, OnItemCollect);
    }

    private void OnItemCollect(CollectItemResponse response)
    {
        // Success is judged by a non-empty RealItemId. ItemId locates the view, while RealItemId
        // builds the localization key.
        if (response != null && !string.IsNullOrEmpty(response.RealItemId))
        {
            Debug.Log("[MapAvatar::OnItemCollect] Item collected id: " + response.ItemId);

            MapObjectView objectView = GetMapObjectView(response.TileId, response.ItemId);
            var mapItemView = (objectView as MapItemView);
            var itemObject = mapItemView != null ? mapItemView.Data : null;

            if (itemObject != null)
            {
                objectView.Hide();

                if (objectView != null)
                {
                    string key = "Unknown";

                    // The key prefix depends on the item type and, for power-ups, on whether the
                    // power-up is instant. Parts with RealItemId ABC give robopart.abc.name, and
                    // types not listed keep the key Unknown.
                    switch (itemObject.ItemType)
                    {
                        case EItemType.Parts:
                            key = string.Format("robopart.{0}.name", response.RealItemId.ToString().ToLower());
                            break;
                        case EItemType.PowerUp:
                            if (itemObject.PowerUpType == EPowerUpType.Instant)
                            {
                                key = string.Format("inpwr.{0}.name", response.RealItemId.ToString().ToLower());
                            }
                            else
                            {
                                key = string.Format("pwr.{0}.name", response.RealItemId.ToString().ToLower());
                            }

                            break;
                        case EItemType.QuestItem:
                            key = string.Format("artefact.{0}.name", response.RealItemId.ToString().ToLower());
                            break;
                        case EItemType.Weapons:
                            key = string.Format("weapon.{0}.name", response.RealItemId.ToString().ToLower());
                            break;
                    }

                    string toastText = string.Format("{0}: {1}", LocalizationManager.GetLocalizedString("screen.all.collected"), LocalizationManager.GetLocalizedString(key));
                    ScreensManager.ShowToast(toastText, ScreensManager.EPopupLayer.Map);
                }
            }

            // Runs after every successful collect, even when no matching view was found.
            GameMapManager.Instance.OnItemColected();
        }
        else
        {
            Debug.LogWarning("[MapAvatar::OnItemCollect] Item not collected id: " + response?.ItemId);
        }
    }
}
