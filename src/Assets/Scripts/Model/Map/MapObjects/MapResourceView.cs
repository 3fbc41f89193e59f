/*
 * Shows a collectible resource on the map. UpdateData takes a model for the resource currency type
 * from the pool named "ResourcesPool" and parents it under modelRoot, and OnDeactivate returns
 * that model to the pool. Entering or leaving the interaction area sends the player location and
 * sets isInteract, which drives the indicator's "isRotate" animation. A click while the player is
 * inside hands the view to MapObjectManager for collection and plays the pickup sound.
 */
using PathologicalGames;
using Talnotor.Configs;
using Talnotor.DataTemplates;
using UnityEngine;

/// <summary>
/// View of MapResource.
/// </summary>
public class MapResourceView : MapObjectView, IInteractiveObject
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
    private GameObject novasModelPrefab;

    [SerializeField]
    private GameObject utrianModelPrefab;

    [SerializeField]
    private GameObject ameliniumModelPrefab;

    [SerializeField]
    private GameObject onryxModelPrefab;

    [SerializeField]
    private GameObject dreciumModelPrefab;

    /// <summary>
    /// The pool is looked up again on each UpdateData and kept so that OnDeactivate can give the
    /// model back to the same pool.
    /// </summary>
    private SpawnPool resourcesPool;

    private bool isInteract;
    
    private string tileId;
    private MapResource data;

    /// <summary>
    /// The pooled model currently shown. OnDeactivate despawns it and sets it back to null.
    /// </summary>
    private GameObject resourceModelObj;

    /// <summary>
    /// Property Data.
    /// </summary>
    public MapResource Data { get { return data; } }

    public string TileId { get { return tileId; } }

    //----------------------------------------------------------------------------------------

    private void Start()
    {
        clickCatcher.OnClickEvent = OnClick;
    }

    /// <summary>Method UpdateData.</summary>
    public void UpdateData(string tileID, MapResource data)
    {

        // The pool is fetched before the data checks, so it is stored even when the data turns out
        // to be null or Unknown.
        resourcesPool = PoolManager.Pools["ResourcesPool"];

        if (resourcesPool == null)
        {
            Debug.LogError("ResourcesPool is not found !!!");
            return;
        }

        if (data == null)
        {
            Debug.LogWarning("[MapResourceView::UpdateData] Data is NULL!");
            return;
        }

        this.tileId = tileID;
        this.data = data;

        // An Unknown resource keeps its tile id and data but gets no new model and no new radius.
        if (this.data.ResType == ECurrencyType.Unknown)
        {
            Debug.LogWarning("[MapResourceView::UpdateData] Resource type is Unknown!");
            return;
        }
        
        // Each spawn overwrites resourceModelObj, so a model spawned by an earlier call goes back
        // to the pool only if OnDeactivate ran in between.
        switch (this.data.ResType)
        {
            case ECurrencyType.Amel:
                resourceModelObj = resourcesPool.Spawn(ameliniumModelPrefab).gameObject;
                break;
            case ECurrencyType.Drec:
                resourceModelObj = resourcesPool.Spawn(dreciumModelPrefab).gameObject;
                break;
            case ECurrencyType.Nova:
                resourceModelObj = resourcesPool.Spawn(novasModelPrefab).gameObject;
                break;
            case ECurrencyType.Onry:
                resourceModelObj = resourcesPool.Spawn(onryxModelPrefab).gameObject;
                break;
            case ECurrencyType.Utri:
                resourceModelObj = resourcesPool.Spawn(utrianModelPrefab).gameObject;
                break;
        }

        if (resourceModelObj != null)
        {
            resourceModelObj.transform.SetParent(modelRoot.transform);
            resourceModelObj.transform.localPosition = Vector3.zero;
        }

        SetInteractiveRadius(data.InteractionRadius);
    }

	private void OnDestroy ()
	{
		
	}


	/// <summary>Method SetInteractiveRadius.</summary>
	public void SetInteractiveRadius(float radius)
    {
        SphereCollider sc = GetComponent<SphereCollider>();
        if (sc != null)
        {
            sc.radius = radius;
        }
        if (interactIndicator != null)
        {
            // The indicator is scaled to the collider's diameter on x and z with a height of 0.2,
            // so a radius of 12 gives (24, 0.2, 24).
            interactIndicator.transform.localScale = new Vector3(2f * radius, 0.2f, 2f * radius);
        }
    }

    /// <summary>
    /// Method GetObjectId.
    /// </summary>
    public override string GetObjectId()
    {
        // Needs a prior UpdateData with non-null data.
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
            // MapObjectManager receives the whole view, so it can read Data and TileId for the
            // collected resource.
            MapObjectManager.Instance.CollectResourceObject(this);
            SoundManager.Instance.PlayMapAudio(AudioSettings.EAudioType.Sfx, AudioSettings.EAudioMapType.ItemPick);
        }
    }

    /// <summary>
    /// Method OnDeactivate.
    /// </summary>
    public override void OnDeactivate()
    {
        if (resourceModelObj != null && resourcesPool != null)
        {
            // The model is despawned under the pool's own transform and the reference is cleared,
            // so a second OnDeactivate does nothing.
            resourcesPool.Despawn(resourceModelObj.transform, resourcesPool.transform);
            resourceModelObj = null;
        }
    }
}
