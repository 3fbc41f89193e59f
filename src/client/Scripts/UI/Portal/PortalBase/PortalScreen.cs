/// <summary>
/// Portal screen whose travel button asks ScreensManager to show PortalTravelConfirmScreen, passing
/// true.
/// </summary>
public class PortalScreen : IngameScreen
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    public void OnTravelBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.PortalTravelConfirmScreen, true);
    }
}
