/*
 * Robot list entry for combat preparation. A disabled entry shows a shadow overlay, and a
 * highlighted entry scales its robot up to 1.2 times in x and y, returning to normal scale when
 * unhighlighted.
 */
using UnityEngine;

public class CPRobotsListItem : DynamicRobotsListItem
{
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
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
        robotRoot.transform.localScale = new Vector3(1.2f, 1.2f, 1);
    }

    protected override void SetUnHighlightedState()
    {
        robotRoot.transform.localScale = Vector3.one;
    }
}
