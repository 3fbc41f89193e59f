/*
 * Pages a horizontal scroll view left or right on each button press.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArtifactsGalleryScreen : IngameScreen
{
    [SerializeField] private ScrollRect sr;

    public void OnBtnLeft()
    {
        // The step is one child's share plus 0.125: with 4 children, 0.25 + 0.125 = 0.375.
        sr.horizontalNormalizedPosition -= 1.0f / sr.content.childCount + 0.125f;
    }
    
    public void OnBtnRight()
    {
        sr.horizontalNormalizedPosition += 1.0f / sr.content.childCount + 0.125f;    
    }
}
