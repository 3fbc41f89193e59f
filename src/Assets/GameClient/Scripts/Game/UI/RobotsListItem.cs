/*
 * Shows one robot in a list. UpdateByData binds a Robot to the title, level, charge bar, site icon
 * and element tint, then spawns a still 3D model of the robot under its UI root. Clicks are
 * reported through onClicked only while the item is interactible. The panel that owns the item
 * drives its highlighted and enabled looks through the virtual state methods, which subclasses
 * fill in.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.UI;


public class RobotsListItem : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
    //
    //- EDITOR

    [Serializable]
    public class SiteImage
    {
        public ESiteType    siteType;
        public Sprite       siteTexture;
    }

    /// <summary>
    /// Lookup from site type to icon sprite; SetSite uses the first entry whose type matches.
    /// </summary>
    [SerializeField]
    protected List<SiteImage>    siteImages;

    [SerializeField]
    protected Text          titleText;

    [SerializeField]
    protected Image         chargeImage;

    [SerializeField]
    protected Text          levelText;

    [SerializeField]
    protected Image         blurImage;

    [SerializeField]
    protected GameObject    robotRoot;

    [SerializeField]
    protected GameObject    robotModelRoot;

    [SerializeField]
    private Image           siteImage;

    [SerializeField]
    protected ElementsSettings elementsSettings;
    
    [SerializeField]
    protected BattleRobotData robotsSettings;

    /// <summary>
    /// Last robot bound by UpdateByData. UpdateView rebuilds the view from it, and the list panel
    /// reads its Id to find, select and filter items.
    /// </summary>
    protected Robot robotData;

    public event Action<RobotsListItem> onClicked;
    public bool IsEnabled
    {
        get { return isEnabled; }
    }

    public bool IsHighlighted
    {
        get { return isHighlighted; }
    }

    public bool IsInteractible { get { return isInteractible; } }

    /// <summary>
    /// Для того, что бы драгндроп не открывал экран описания улья при клике
    /// </summary>
    private bool isInteractible = true;
    private bool isEnabled = true;
    private bool isHighlighted;

    /// <summary>
    /// Model spawned for the current robot, kept so the next AddRobotModel can destroy it before
    /// spawning another.
    /// </summary>
    private GameObject robotModel;

    public Robot GetRobotData()
    {
        return robotData;
    }
    //
    // methods
	public virtual void UpdateByData(Robot data)
    {
        robotData = data;
        // A null robot is still stored, but the labels, icon and model of the earlier robot stay
        // on screen.
        if (robotData == null)
            return;

        SetElement(robotData.Element);
        SetLevelText(robotData.Level);
        SetTitle(robotData.Name);
        SetCharge(robotData.Charge, robotData.MaxCharge);
        SetSite(robotData.Site.SiteType);

        // The model has to exist before StopRobotAnimation runs, since that step looks for an
        // Animator inside it.
        AddRobotModel();
        StopRobotAnimation();
    }

    public void UpdateView()
    {
        UpdateByData(robotData);
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (IsInteractible)
        {
            onClicked.SafeInvoke(this);
        }
    }

    #region States

    /// <summary>
    /// Выделен/не выделен айтем
    /// </summary>
    /// <param name="highlighted">Выделить, или наоборот</param>
    public virtual void SetHighlighted(bool highlighted)
    {
        isHighlighted = highlighted;
            
        if (isHighlighted)
            SetHighlightedState();
        else
            SetUnHighlightedState();
    }

    /// <summary>
    /// Изменения айтема при его включенном состоянии
    /// </summary>
    protected virtual void SetHighlightedState()
    {
    }

    /// <summary>
    /// Изменения айтема при его выключенном состоянии
    /// </summary>
    protected virtual void SetUnHighlightedState()
    {
    }

    /// <summary>
    /// Доступен/недоступен айтем
    /// </summary>
    /// <param name="enabled"></param>
    public virtual void SetEnabled(bool enabled)
    {
        isEnabled = enabled;
        if (isEnabled)
            SetEnableState();
        else
            SetDisableState();
    }

    protected virtual void SetEnableState()
    {
    }

    protected virtual void SetDisableState()
    {
    }

    public virtual void SetInteractible(bool state)
    {
        isInteractible = state;

        // Turning interaction back on restores the look that matches the stored enabled flag.
        // Turning it off shows the disabled look without changing that flag, so a later
        // SetInteractible(true) on an enabled item looks enabled again.
        if (state)
        {
            SetEnabled(isEnabled);
        }
        else
        {
            SetDisableState();
        }
    }

    #endregion

    #region OtherMethods

    /// <summary>
    /// Устанавливает титл
    /// </summary>
    /// <param name="text"></param>
    protected void SetTitle(string text)
    {
        titleText.text = text;
    }

    protected void SetCharge(int curCharge, int maxCharge)
    {
        // The cast keeps the division in floating point: a charge of 3 out of 4 gives a fill of
        // 0.75, where integer division would give 0.
        chargeImage.fillAmount = (float) curCharge / maxCharge;
    }

    private void SetLevelText(int level)
    {
        levelText.text = level.ToString();
    }

    /// <summary>
    /// Display site icon by site type
    /// </summary>
    protected void SetSite(ESiteType siteType)
    {
        if (siteImage == null)
            return;

        // With no entry for the site type, the icon object is hidden rather than left showing an
        // old sprite.
        SiteImage siteSettings = siteImages.Find(x => x.siteType == siteType);
        if (siteSettings != null)
        {
            siteImage.gameObject.SetActive(true);
            siteImage.sprite = siteSettings.siteTexture;
        }
        else
            siteImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Устанавливает элемент робота, чужика
    /// </summary>
    /// <param name="elementType"></param>
    protected virtual void SetElement(EElementType elementType)
    {
        blurImage.color = elementsSettings.GetColor(elementType);
    }

    protected void AddRobotModel()
    {
        if (robotModel != null)
        {
            GameObject.Destroy(robotModel);
            robotModel = null;
        }

        // The prefab is chosen by the robot's element and type. Parenting with worldPositionStays
        // false keeps the prefab's local transform, which is then reset to the root's origin at
        // unit scale.
        GameObject model = GameObject.Instantiate(robotsSettings.GetRobotModel(robotData.Element, robotData.Type));
        model.transform.SetParent(robotModelRoot.transform, false);
        model.transform.localPosition   = Vector3.zero;
        model.transform.localScale      = Vector3.one;

        // Puts the model and all its children on the "UI" layer, the same layer as the interface.
        SetLayerRecursively(model, LayerMask.NameToLayer("UI"));

        robotModel = model;
    }

    private void SetLayerRecursively(GameObject go, int layerNumber)
    {
        if (go == null) return;

        go.layer = layerNumber;
        // GetComponentsInChildren includes the object itself and, with true, inactive children, so
        // every object in the hierarchy gets the layer.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    protected void StopRobotAnimation()
    {
        if (robotModel == null)
        {
            return;
        }


        // Only the first Animator found, inactive ones included, is disabled; the loop stops after
        // it.
        foreach (var c in robotModel.GetComponentsInChildren<Animator>(true))
        {
            if (c != null)
            {
                c.enabled = false;
                break;
            }
        }
    }
    #endregion
}
