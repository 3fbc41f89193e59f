/*
 * Clickable robot-constructor entry for one element and robot type, showing an element colour on
 * blurImage, a localized default name and a 3D preview model. UpdateByData records the two types,
 * read back through ElementType and RobotType, and replaces any earlier model. Clicks go to the
 * single callback set by SetClickCallback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Talnotor.DataTemplates;

public class RobotConstractionListItem : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    protected Text titleText;
    [SerializeField]
    protected GameObject itemModelRoot;
    [SerializeField]
    protected Image blurImage;
    [SerializeField]
    private Material robotMaterial;
    [SerializeField]
    private ElementsSettings elementsSettings;
    [SerializeField]
    private BattleRobotData robotsSettings;

    private Action<RobotConstractionListItem> onClickAction;

    private GameObject robotModel;

    private EElementType elementType = EElementType.Unknown;
    public EElementType ElementType
    {
        get
        {
            return elementType;
        }
    }

    private ERobotType robotType = ERobotType.Unknown;
    public ERobotType RobotType
    {
        get
        {
            return robotType;
        }
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    public void SetClickCallback(Action<RobotConstractionListItem> callback)
    {
        onClickAction = callback;
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClickAction != null)
        {
            onClickAction(this);
        }
    }

    public void UpdateByData(EElementType element, ERobotType robotType)
    {
        UpdateByData(element, robotType, robotsSettings.GetRobotModel(element, robotType));
    }

    public void UpdateByData(EElementType element, ERobotType robotType, GameObject modelPrefab)
    {
        elementType = element;
        this.robotType = robotType;

        blurImage.color = elementsSettings.GetColor(element);

        // The key is built from lower-cased enum names; for example, Unknown and Unknown give
        // robot.defaultname.unknown.unknown.
        string robotName = string.Format("robot.defaultname.{0}.{1}", element.ToString().ToLower(), robotType.ToString().ToLower());
        SetTitle(LocalizationManager.GetLocalizedString(robotName));

        AddRobotModel(modelPrefab);
    }
    

    private void SetTitle(string text)
    {
        titleText.text = text;
    }

    private void AddRobotModel(GameObject modelPrefab)
    {
        // Only one preview exists at a time: the old one is destroyed before the new one is made.
        if (robotModel != null)
        {
            Destroy(robotModel);
            robotModel = null;
        }

        GameObject obj = Instantiate(modelPrefab);
        // Parenting with worldPositionStays false and then resetting position and scale puts the
        // model at the root's origin at unit scale.
        obj.transform.SetParent(itemModelRoot.transform, false);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        // The whole model, inactive parts included, goes onto the UI layer, and each MeshRenderer
        // gets robotMaterial.
        SetLayerRecursively(obj, LayerMask.NameToLayer("UI"));
        ChangeRobotMaterial(obj);

        robotModel = obj;
     

        // Only the first Animator found, in hierarchy order and counting inactive ones, is
        // disabled; the break leaves any others running.
        Animator[] animators = robotModel.GetComponentsInChildren<Animator>(true);
        foreach (Animator animator in animators)
        {
            if (animator != null)
            {
                animator.enabled = false;
                break;
            }
        }
    }

    private void SetLayerRecursively(GameObject go, int layerNumber)
    {
        if (go == null) return;
        go.layer = layerNumber;
        // GetComponentsInChildren includes the root itself and, with true, inactive children.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    private void ChangeRobotMaterial(GameObject go)
    {
        if (go == null) return;
        foreach (MeshRenderer mesh in go.GetComponentsInChildren<MeshRenderer>(true))
        {
            mesh.material = robotMaterial;
        }
    }
}
