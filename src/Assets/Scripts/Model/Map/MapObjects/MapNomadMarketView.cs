/*
 * Marks a nomad market on the map with an interaction area sized by SetInteractiveRadius. Entering
 * or leaving the area sends the player location to the server, sets isInteract and switches the
 * rings animator's "isInteract" flag. Clicks reach OnClick through the ClickCatcher, and OnClick
 * takes no action.
 */
using Talnotor.DataTemplates;
using UnityEngine;

public class MapNomadMarketView : MapObjectView, IInteractiveObject
{

    [SerializeField]
    private ClickCatcher clickCatcher;

    [SerializeField]
    private GameObject interactionArea;

    [SerializeField]
    private Animator interactRingsAnimator;

    private bool isInteract;
    private NomadMarketInfo data;

    public NomadMarketInfo Data { get { return data; } }

    //----------------------------------------------------------------------------------------

    // Use this for initialization
    private void Start()
    {
        clickCatcher.OnClickEvent = OnClick;
    }

    // Update is called once per frame
    private void Update()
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
        if (interactionArea != null)
        {
            // The visible area is scaled to the collider's diameter on x and z with a height of
            // 0.2, so a radius of 10 gives (20, 0.2, 20).
            interactionArea.transform.localScale = new Vector3(2f * radius, 0.2f, 2f * radius);
        }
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
    }

    /// <summary>
    /// Method OnDeactivate.
    /// </summary>
    public override void OnDeactivate() { }
}
