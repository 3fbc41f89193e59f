/*
 * Base for robotic factory panels. Show and Hide toggle the panel's GameObject, while Init and
 * SetMainFactoryScreen do nothing unless a subclass overrides them.
 */
using UnityEngine;

public class RoboticFactoryPanel : MonoBehaviour
{
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Init()
    {
    
    }

    public virtual void SetMainFactoryScreen(RoboticFactoryScreen roboticFactoryScreen)
    {
        
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
