/*
 * Shows the robot selected on the construction screen. UpdateByData stores the element and robot
 * type, reveals the name and parts sections, tints both blur images and sets the element sprite
 * from the elements settings, then looks up a localized title and rebuilds the 3D model. The model
 * is instantiated from the robot data settings under the model root, moved to the UI layer and
 * given one shared material so it appears inside the interface. Clear hides both sections, resets
 * the tints to white and destroys the current model.
 */
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates;

public class RobotConstractionView : MonoBehaviour
{
    [SerializeField]
    protected GameObject robotNameRoot;
    [SerializeField]
    protected GameObject robotPartsRoot;
    [SerializeField]
    protected Text titleText;
    [SerializeField]
    protected Text partsText;
    [SerializeField]
    protected Image blurRobotImage;
    [SerializeField]
    protected Image blurElementImage;
    [SerializeField]
    protected Image elementImage;
    [SerializeField]
    protected GameObject robotModelRoot;
    [SerializeField]
    private Material robotMaterial;
    [SerializeField]
    private ElementsSettings elementsSettings;
    [SerializeField]
    private BattleRobotData robotsSettings;
    /// <summary>
    /// Sole reference to the spawned model; it is destroyed on Clear and before each new model is
    /// created, so at most one exists at a time.
    /// </summary>
    private GameObject robotModel;
    private EElementType elementType = EElementType.Unknown;
    private ERobotType robotType = ERobotType.Unknown;

    void Start()
    {
        
    }

    void Update()
    {
        
    }
    
    public void UpdateByData(EElementType element, ERobotType robotType)
    {
        elementType = element;
        this.robotType = robotType;
        robotNameRoot.SetActive(true);
        robotPartsRoot.SetActive(true);
        blurRobotImage.color = elementsSettings.GetColor(element);
        blurElementImage.color = elementsSettings.GetColor(element);
        elementImage.sprite = elementsSettings.GetSprite(element);

        // The key is built from the lowercased enum names, so each element and robot type pair
        // needs a matching lowercase localization entry.
        string key = string.Format("robot.defaultname.{0}.{1}", 
                                    element.ToString().ToLower(), robotType.ToString().ToLower());
        SetTitle(LocalizationManager.GetLocalizedString(key));
        // Must run after the fields above are assigned, because AddRobotModel reads elementType
        // and robotType instead of taking them as parameters.
        AddRobotModel();
    }

    public void SetPartsNumber(int totalParts, int existParts)
    {
        // Shows the label followed by owned/total; for example, 3 existing parts out of 5 gives
        // "label: 3/5".
        partsText.text = string.Format("{0}: {1}/{2}", 
                                       LocalizationManager.GetLocalizedString("screen.robotconstraction.partsfound.label"),
                                       existParts, totalParts);
    }

    public void Clear()
    {
        robotNameRoot.SetActive(false);
        robotPartsRoot.SetActive(false);
        blurRobotImage.color = Color.white;
        blurElementImage.color = Color.white;
        if (robotModel != null)
        {
            Destroy(robotModel);
            robotModel = null;
        }
    }

    private void SetTitle(string text)
    {
        titleText.text = text;
    }

    private void AddRobotModel()
    {
        if (robotModel != null)
        {
            Destroy(robotModel);
            robotModel = null;
        }

        GameObject instance = GameObject.Instantiate(robotsSettings.GetRobotModel(elementType, robotType));
        instance.transform.SetParent(robotModelRoot.transform, false);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        // Moves the whole hierarchy to the UI layer, so only cameras that render that layer draw
        // the model.
        SetLayerRecursively(instance, LayerMask.NameToLayer("UI"));
        ChangeRobotMaterial(instance);
        robotModel = instance;

        // Only the first Animator found is disabled, including one on an inactive child, because
        // the break ends the loop after it.
        foreach (Animator an in robotModel.GetComponentsInChildren<Animator>(true))
        {
            if (an != null)
            {
                an.enabled = false;
                break;
            }
        }
    }

    private void SetLayerRecursively(GameObject go, int layerNumber)
    {
        if (go == null) return;

        go.layer = layerNumber;
        // GetComponentsInChildren also returns the root's own Transform, and the true argument
        // includes inactive children, so every object in the hierarchy ends up on the layer.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    private void ChangeRobotMaterial(GameObject go)
    {
        if (go == null) return;

        // Every MeshRenderer, active or not, gets the same material. SkinnedMeshRenderers do not
        // derive from MeshRenderer, so they keep their own materials.
        foreach (MeshRenderer meshRend in go.GetComponentsInChildren<MeshRenderer>(true))
        {
            meshRend.material = robotMaterial;
        }
    }
}
