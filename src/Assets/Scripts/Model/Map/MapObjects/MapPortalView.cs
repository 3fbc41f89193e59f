/*
 * Shows a portal on the map. UpdateData stores the tile id and portal data and sizes the
 * interaction area. Entering or leaving that area sends the player location and switches the
 * "isInteract" flag on both the model animator and the rings animator. A click while the player is
 * inside opens the coming-soon screen.
 */
using Talnotor.DataTemplates;
using UnityEngine;

public class MapPortalView : MapObjectView, IInteractiveObject
{

    [SerializeField]
    private Animator modelAnimator;

    [SerializeField]
    private ClickCatcher clickCatcher;

    [SerializeField]
    private GameObject interactionArea;

    [SerializeField]
    private Animator interactRingsAnimator;

    private bool isInteract;
    private string tileId;
    private MapPortal data;

    public MapPortal Data { get { return data; } }
    public string TileId { get { return tileId; } }

    //----------------------------------------------------------------------------------------

    private void Start()
    {
        clickCatcher.OnClickEvent = OnClick;
    }

    /// <summary>Method UpdateData.</summary>
    public void UpdateData(string tileID, MapPortal data)
    {
        this.tileId = tileID;
        this.data = data;

        // data must not be null, because its InteractionRadius is read with no check.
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
            // radius of 8 gives (16, 0.2, 8 × 2).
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
        modelAnimator.SetBool("isInteract", isInteract);
        interactRingsAnimator.SetBool("isInteract", isInteract);
    }

    /// <summary>Method OnLeave.</summary>
    public void OnLeaveInteract()
    {
        PlayerAvatar.Instance.SendLocationToServer();

        isInteract = false;
        modelAnimator.SetBool("isInteract", isInteract);
        interactRingsAnimator.SetBool("isInteract", isInteract);
    }
    #endregion

    /// <summary>Method OnClick.</summary>
    private void OnClick()
    {
        // Clicks made outside the interaction area are ignored.
        if (isInteract)
        {
            ScreensManager.ShowScreen(EScreenType.ComingSoonScreen);
        }
    }

    /// <summary>
    /// Method OnDeactivate.
    /// </summary>
    public override void OnDeactivate() {}
}
