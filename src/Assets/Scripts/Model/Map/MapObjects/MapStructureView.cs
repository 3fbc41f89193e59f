/*
 * Shows a map structure, either a robot factory or a charge station. UpdateData builds a new
 * instance of the matching model prefab under modelRoot and sizes the interaction area, and
 * OnDeactivate destroys every model under modelRoot. Entering or leaving the area sends the player
 * location and switches the rings animator's "isInteract" flag. A click while the player is inside
 * opens the factory or charge station screen, depending on StructureType.
 */
using Talnotor.DataTemplates;
using UnityEngine;

public class MapStructureView : MapObjectView, IInteractiveObject
{

    [SerializeField]
    private ClickCatcher clickCatcher;

    [SerializeField]
    private GameObject modelRoot;

    [SerializeField]
    private GameObject robotFactorModelPrefab;

    [SerializeField]
    private GameObject chargeStationModelPrefab;

    [SerializeField]
    private GameObject interactionArea;

    [SerializeField]
    private Animator interactRingsAnimator;

    private bool isInteract;
    private string tileId;
    private MapStructure data;

    public MapStructure Data { get { return data; } }
    public string TileId { get { return tileId; } }

    //----------------------------------------------------------------------------------------

    private void Start()
    {
        clickCatcher.OnClickEvent = OnClick;
    }

    /// <summary>Method UpdateData.</summary>
    public void UpdateData(string tileID, MapStructure data)
    {
        if (data == null)
        {
            // Null data leaves the previous tile id, data and model untouched.
            Debug.LogWarning("[MapStructureView::UpdateData] Data is NULL!");
            return;
        }

        this.tileId = tileID;
        this.data = data;

        // An Unknown structure keeps its tile id and data but gets no model and no new radius.
        if (this.data.StructureType == EStructureType.Unknown)
        {
            Debug.LogWarning("[MapStructureView::UpdateData] Structure type is Unknown!");
            return;
        }

        GameObject structureModel = null;

        switch (this.data.StructureType)
        {
            case EStructureType.RobotFactory:
                // These models are instantiated, not pooled, so OnDeactivate destroys them instead
                // of despawning them.
                structureModel = GameObject.Instantiate(robotFactorModelPrefab);
                break;
            case EStructureType.ChargeStation:
                structureModel = GameObject.Instantiate(chargeStationModelPrefab);
                break;
        }

        // Structure types without a case leave structureModel null, so nothing is parented.
        if (structureModel != null)
        {
            structureModel.transform.SetParent(modelRoot.transform);
            structureModel.transform.localPosition = Vector3.zero;
        }

        SetInteractiveRadius(data.InteractionRadius);
    }

    /// <summary>Method SetInteractiveRadius.</summary>
    public void SetInteractiveRadius(float radius)
    {
        SphereCollider sc = GetComponent<SphereCollider>();
        if (sc != null)
        {
            sc.radius = radius;
        }

        if (interactionArea != null)
        {
            // The area is scaled to the collider's diameter on x and z with a height of 0.2, so a
            // radius of 20 gives (40, 0.2, 40).
            interactionArea.transform.localScale = new Vector3(2f * radius, 0.2f, 2f * radius);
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
        interactRingsAnimator.SetBool("isInteract", isInteract);
    }

    /// <summary>Method OnLeave.</summary>
    public void OnLeaveInteract()
    {
        PlayerAvatar.Instance.SendLocationToServer();

        isInteract = false;
        interactRingsAnimator.SetBool("isInteract", isInteract);
    }
    #endregion

    /// <summary>Method OnClick.</summary>
    private void OnClick()
    {
        if (isInteract)
        {
            // Each structure type opens its own screen; other types do nothing on click.
            switch(data.StructureType)
            {
                case EStructureType.RobotFactory:
                    ScreensManager.ShowScreen(EScreenType.RoboticFactoryScreen);
                    break;
                case EStructureType.ChargeStation:
                    ScreensManager.ShowScreen(EScreenType.ChargeStationScreen);
                    break;
            }
        }
    }

    /// <summary>
    /// Method OnDeactivate.
    /// </summary>
    public override void OnDeactivate()
    {
        // Counts down from the last child and destroys every model under modelRoot, which clears
        // the slot for the next UpdateData.
        for (int i = modelRoot.transform.childCount - 1; i >= 0; i--) Destroy(modelRoot.transform.GetChild(i).gameObject);
    }
}
