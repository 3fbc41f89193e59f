/*
 * Confirmation screen for portal travel: both buttons close the screens with GoBackAll, and
 * confirming first activates the portal data with a null argument.
 */
using UnityEngine;

public class PortalTravelConfirmScreen : IngameScreen
{
    private void Start()
    {
    }

    private void Update()
    {

    }

    public void OnRemainBtnClick() {
        GoBackAll();
    }

    public void OnConfirmTravelBtnClick() {
        GameData.Instance.PortalData.Activate(null);
        GoBackAll();
    }
}
