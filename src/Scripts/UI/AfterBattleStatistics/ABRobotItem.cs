/*
 * Robot card for the after-battle screen that shows the robot's element and its model with the
 * animation stopped.
 */
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

public class ABRobotItem : RobotsListItem
{
    [SerializeField]
    private Image elementImage;
    [SerializeField]
    private Image elementBlurImage;

    public override void UpdateByData(Robot data)
    {
        robotData = data;
        // Null data is still stored, but the visuals are left as they were.
        if (robotData == null)
            return;

        SetElement(robotData.Element);
        AddRobotModel();
        StopRobotAnimation();
    }

    protected override void SetElement(EElementType element)
    {
        elementImage.sprite = elementsSettings.GetSprite(element);
        Color elColor = elementsSettings.GetColor(element);
        elementImage.color = elColor;
        elementBlurImage.color = elColor;
        // All three images share the element color, including the inherited blur image.
        blurImage.color = elColor;
    }
}
