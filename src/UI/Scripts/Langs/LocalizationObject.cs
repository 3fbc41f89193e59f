/*
 * Base for components tied to a localization key. It calls Init once localization is ready, either
 * at once or through onReady, and forwards every onUpdate to OnUpdate. Both handlers are removed
 * on destroy, and an error with the object's hierarchy path is logged when no key is set.
 */
using UnityEngine;

public class LocalizationObject : MonoBehaviour
{
    [SerializeField]
    private string key;
    public string Key { get { return key; } }

    protected virtual void Awake()
    {
        if (!LocalizationManager.IsReady)
        {
            LocalizationManager.onReady += Init;
        }
        else
        {
            Init();
        }

        LocalizationManager.onUpdate += OnUpdate;
    }

    protected virtual void Start()
    {
        if (string.IsNullOrEmpty(Key))
        {
            string name = this.name;
            // Builds the path from the root down, for example Canvas/Panel/Label.
            for (Transform parent = this.transform; parent.parent != null; parent = parent.parent)
            {
                name = parent.parent.name + "/" + name;
            }
            Debug.LogError(string.Format("Localization key is not specified on {0} object", name));
        }
    }

    protected virtual void OnDestroy()
    {
        LocalizationManager.onReady -= Init;
        LocalizationManager.onUpdate -= OnUpdate;
    }

    protected virtual void OnUpdate()
    {

    }

    protected virtual void Init()
    {
        
    }
}
