/*
 * Panel that is shown and hidden by toggling its GameObject, with an inspector list tying screen
 * types to buttons that GetButton looks up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapPanel: MonoBehaviour, IUIPanel
{
    [System.Serializable]
    public class PanelButton
    {
        public EScreenType tag;
        public Button button;
    }

    [SerializeField]
    private List<PanelButton> buttons;
    
    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void Init()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }
    
    public Button GetButton(EScreenType tag)
    {
        // The first entry with a matching tag wins; the method returns null when none matches.
        var button = buttons.Find(x => x.tag.Equals(tag));
        if (button != null)
        {
            return button.button;
        }

        return null;
    }

}
