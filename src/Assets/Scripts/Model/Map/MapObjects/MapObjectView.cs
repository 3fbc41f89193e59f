/*
 * Base class for every map object view: it gives a default empty id, shows and hides by toggling
 * the GameObject's active state, and makes each subclass define OnDeactivate.
 */
using UnityEngine;

public abstract class MapObjectView : MonoBehaviour
{
    private void Start()
    {
    }

    /// <summary>Method GetObjectId.</summary>
    public virtual string GetObjectId()
    {
        return string.Empty;
    }

    /// <summary>Method Show.</summary>
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>Method Hide.</summary>
    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Method OnDeactivate.
    /// </summary>
    public abstract void OnDeactivate();
}
