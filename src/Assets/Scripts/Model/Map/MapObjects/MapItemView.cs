/*
 * Shows a collectible item on the map. UpdateData stores the tile id and item data, spawns a model
 * that matches the item type from MapObjectManager's shared pool under modelRoot, and sizes the
 * interaction area. Entering or leaving that area sends the player location, sets isInteract and
 * starts or stops the indicator's "isRotate" animation. A click counts only while the player is
 * inside, and it hands the view to MapObjectManager for collection and plays the pickup sound.
 */
using PathologicalGames;
using Talnotor.DataTemplates;
using UnityEngine;

/// <summary>
/// View of MapItem.
/// </summary>
public class MapItemView : MapObjectView, IInteractiveObject
{

    [SerializeField]
    private ClickCatcher clickCatcher;

    [SerializeField]
    private GameObject modelRoot;

    [SerializeField]
    private GameObject interactIndicator;

    [SerializeField]
    private Animator interactIndicatorAnimator;

    [SerializeField]
    private GameObject partsModelPrefab;

    [SerializeField]
    private GameObject powerUpModelPrefab;

    [SerializeField]
    private GameObject instantPowerUpModelPrefab;

    [SerializeField]
    private GameObject questItemModelPrefab;

    [SerializeField]
    private GameObject weaponModelPrefab;

    public Transform ModelObj { get; private set; }
    public MapItem Data { get { return data; } }
    public string TileId { get { return tileId; } }
    //----------------------------------------------------------------------------------------

    private bool isInteract;
    private string tileId;
    private MapItem data;

    //----------------------------------------------------------------------------------------

    private void Start()
    {
        // The ClickCatcher calls back into OnClick, which does nothing unless the player is inside
        // the interaction area.
        clickCatcher.OnClickEvent = OnClick;
    }

    /// <summary>Method UpdateData.</summary>
    public void UpdateData(string tileID, MapItem data)
    {
        if (data == null)
        {
            // Null data leaves the previous tile id, data and model untouched.
            Debug.LogWarning("[MapItemView::UpdateData] Data is NULL!");
            return;
        }
        
        this.tileId = tileID;
        this.data = data;

        // An Unknown item keeps its tile id and data, so GetObjectId still works, but it gets no
        // model and no new radius.
        if (this.data.Type == EMapObjectType.Unknown)
        {
            Debug.LogWarning("[MapResourceView::UpdateData] Resource type is Unknown!");
            return;
        }

        // The reference is cleared so that an item type without a case below leaves ModelObj null
        // and skips the parenting step.
        ModelObj = null;
        
        SpawnPool poole = MapObjectManager.Instance.MapObjectsPool;

        switch (this.data.ItemType)
        {
            case EItemType.Parts:
                ModelObj = poole.Spawn(partsModelPrefab);
                break;
            case EItemType.PowerUp:
                // Power-ups use one prefab for the Instant kind and another for every other kind.
                ModelObj = poole.Spawn(this.data.PowerUpType == EPowerUpType.Instant ? instantPowerUpModelPrefab : powerUpModelPrefab);
                break;
            case EItemType.QuestItem:
                ModelObj = poole.Spawn(questItemModelPrefab);
                break;
            case EItemType.Weapons:
                ModelObj = poole.Spawn(weaponModelPrefab);
                break;
        }

        if (ModelObj != null)
        {
            ModelObj.SetParent(modelRoot.transform);
            ModelObj.localPosition = Vector3.zero;
        }

        // Reads data rather than this.data, but both are the same non-null object at this point.
        SetInteractiveRadius(data.InteractionRadius);
    }

    /// <summary>Method SetInteractiveRadius.</summary>
    public void SetInteractiveRadius(float radius)
    {
        SphereCollider sc = GetComponent<SphereCollider>();
        if (sc != null)
        {
            // The SphereCollider radius is the range that the enter and leave interaction calls
            // depend on.
            sc.radius = radius;
        }
        if(interactIndicator != null)
        {
            // The indicator is scaled to the collider's diameter on x and z with a flat height of
            // 0.2, so a radius of 15 gives (30, 0.2, 30).
            interactIndicator.transform.localScale = new Vector3(2f * radius, 0.2f, 2f * radius);
        }
    }

    /// <summary>
    /// Method GetObjectId.
    /// </summary>
    public override string GetObjectId()
    {
        // Needs a prior UpdateData with non-null data, because data is dereferenced here.
        return data.Id;
    }

    #region IInteractiveObject

    /// <summary>Method OnEnter.</summary>
    public void OnEnterInteract()
    {
        PlayerAvatar.Instance.SendLocationToServer();

        isInteract = true;
        interactIndicatorAnimator.SetBool("isRotate", isInteract);
    }

    /// <summary>Method OnLeave.</summary>
    public void OnLeaveInteract()
    {
        PlayerAvatar.Instance.SendLocationToServer();

        isInteract = false;
        interactIndicatorAnimator.SetBool("isRotate", isInteract);
    }
    #endregion

    /// <summary> OnCollect </summary>
    private void OnClick()
    {
        if (isInteract)
        {
            // MapObjectManager receives the whole view, so it can read Data and TileId to identify
            // what was picked up.
            MapObjectManager.Instance.CollectItemObject(this);
            SoundManager.Instance.PlayMapAudio(AudioSettings.EAudioType.Sfx, AudioSettings.EAudioMapType.ItemPick);
        }
    }

    /// <summary>
    /// Method OnDeactivate.
    /// </summary>
    public override void OnDeactivate() { }
}
