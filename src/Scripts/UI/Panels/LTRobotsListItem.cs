/*
 * Robots list item for the leave/take screen. The disabled state is shown by a shadow overlay,
 * highlighting scales the robot root to 1.2 on x and y, and SetSiteVisual exposes the base
 * SetSite.
 */
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

public class LTRobotsListItem : RobotsListItem
{
    [SerializeField]
    private Image disableShadowImage;

    public void SetSiteVisual(ESiteType siteType)
    {
        SetSite(siteType);
    }

    protected override void SetEnableState()
    {
        disableShadowImage.gameObject.SetActive(false);
    }

    protected override void SetDisableState()
    {
        disableShadowImage.gameObject.SetActive(true);
    }

    protected override void SetHighlightedState()
    {
        robotRoot.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
    }

    protected override void SetUnHighlightedState()
    {
        robotRoot.transform.localScale = Vector3.one;
    }
}
