/*
 * Scrolls the credits list back to the top each time the screen is shown, because a normalized
 * vertical position of 1 is the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsScreen : IngameScreen
{
    [SerializeField]
    private ScrollRect scroll;
    private int verticalScrollBegin = 1;

    public override void AfterShow()
    {
        scroll.verticalNormalizedPosition = verticalScrollBegin;
    }
}
