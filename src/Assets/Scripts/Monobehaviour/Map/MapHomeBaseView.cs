/*
 * Drives the home-base marker on the map. The click catcher sends taps to OnClick, and
 * OnEnterInteract and OnLeaveInteract set a shared isInteract flag. That flag drives both
 * animators, switches the map's home-base style, and decides whether a click opens the profile
 * screen.
 */
using UnityEngine;
using MapzenGo.Models.Plugins;

public class MapHomeBaseView : MapObjectView, IInteractiveObject
{
    [SerializeField]
    private Animator modelAnimator;

    [SerializeField]
    private ClickCatcher clickCatcher;

    [SerializeField]
    private GameObject interactionArea;

    [SerializeField]
    private Animator interactRingsAnimator;

    private bool isInteract = false;

    private void Start()
    {
        clickCatcher.OnClickEvent = OnClick;
    }

    public void SetInteractiveRadius(float radius)
    {
        // The collider is optional. The x and z scale take the diameter, so radius 5 gives the
        // sphere radius 5 and the area a scale of (10, 0.2, 10).
        var sphere = GetComponent<SphereCollider>();

        if (sphere != null)
        {
            sphere.radius = radius;
        }

        if (interactionArea != null)
        {
            interactionArea.transform.localScale = new Vector3(radius * 2, 0.2f, radius * 2);
        }
    }


    public void OnEnterInteract()
    {
        PlayerAvatar.Instance.SendLocationToServer();
        isInteract = true;
        modelAnimator.SetBool("isInteract", isInteract);
        interactRingsAnimator.SetBool("isInteract", isInteract);

        GameMapManager.Instance.SetIsHomeBaseStyle(true);
    }

    public void OnLeaveInteract()
    {
        PlayerAvatar.Instance.SendLocationToServer();
        isInteract = false;
        modelAnimator.SetBool("isInteract", isInteract);
        interactRingsAnimator.SetBool("isInteract", isInteract);

        GameMapManager.Instance.SetIsHomeBaseStyle(false);
    }

    private void OnClick()
    {
        // A click does nothing unless OnEnterInteract ran more recently than OnLeaveInteract.
        if (isInteract)
        {
            ScreensManager.ShowScreen(EScreenType.ProfileScreen);
        }
    }

    public override void OnDeactivate()
    {
    }
}
