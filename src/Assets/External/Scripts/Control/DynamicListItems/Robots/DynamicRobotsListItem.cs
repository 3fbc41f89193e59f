/*
 * Draws one robot row in an EnhancedScroller list and reports clicks on it. The panel binds a
 * DynamicListRobotData through UpdateByData, and RefreshCellView then pushes the robot's fields
 * and the display flags onto the UI and rebuilds the 3D model. RefreshCellView also subscribes
 * this view to the data's onRefresh, so a later change made through Refresh redraws this view. The
 * scroller reuses views for different rows, so binding new data first detaches the previous data.
 * Clicks go up through OnClicked only while the data is interactible.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DynamicRobotsListItem : EnhancedScrollerCellView, IPointerClickHandler {
    [Serializable]
    public class SiteImage {
        public ESiteType siteType;
        public Sprite    siteTexture;
    }

    /// <summary>
    /// Maps a site type to the icon shown in siteImage; SetSite uses the first entry whose type
    /// matches.
    /// </summary>
    [SerializeField] protected List<SiteImage>  siteImages;
    [SerializeField] protected Text             titleText;
    [SerializeField] protected Image            chargeImage;
    [SerializeField] protected Text             levelText;
    [SerializeField] protected Image            blurImage;
    [SerializeField] protected GameObject       robotRoot;
    [SerializeField] protected GameObject       robotModelRoot;
    [SerializeField] private   Image            siteImage;
    [SerializeField] protected Image            disableShadowImage;
    [SerializeField] private   ElementsSettings elementsSettings;
    [SerializeField] private   BattleRobotData  robotsSettings;
    /// <summary>
    /// When false, highlighting leaves this view unchanged.
    /// </summary>
    [SerializeField] private   bool             isCanHighlight;

    protected DynamicListRobotData listItemData;
    /// <summary>
    /// The model built for the bound robot; it is destroyed and replaced on every refresh.
    /// </summary>
    private GameObject robotModel;

    /// <summary>
    /// Set by the owning panel; it is assigned rather than added to, so there is one listener at a
    /// time.
    /// </summary>
    public Action<DynamicListRobotData> OnClicked;

    public DynamicListRobotData GetListItemData() {
        return listItemData;
    }

    public Robot GetRobotData() {
        return listItemData.RobotData;
    }

    public virtual void UpdateByData(DynamicListRobotData data) {
        // Detaches the old data so that a later Refresh on a row this view no longer shows does
        // not redraw it with the wrong robot.
        if (listItemData != null) {
            listItemData.onRefresh  = null;
        }
        listItemData    = data;

        RefreshCellView();
    }

    public override void RefreshCellView() {
        if (listItemData == null) {
            return;
        }

        // onRefresh is a single delegate, so only the view that most recently refreshed a data
        // object will redraw for it.
        listItemData.onRefresh    = OnDataRefreshed;
        SetElement(listItemData.RobotData.Element);
        SetLevelText(listItemData.RobotData.Level);
        SetTitle(listItemData.RobotData.Name);
        SetCharge(listItemData.RobotData.Charge, listItemData.RobotData.MaxCharge);
        SetSite(listItemData.RobotData.Site.SiteType);
        // SetInteractible runs after SetEnabled and can turn the disabled shadow back on for a
        // non-interactible item even when IsEnabled is true.
        SetEnabled(listItemData.IsEnabled);
        SetHighlighted(listItemData.IsHighlighted);
        SetInteractible(listItemData.IsInteractible);
        // The model is rebuilt on each refresh, and its animation is then switched off so the list
        // shows a still pose.
        AddRobotModel();
        StopRobotAnimation();
    }

    /// <summary>
    /// The click sound plays even when the item is not interactible and no callback fires.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        if (listItemData.IsInteractible) {
            OnClicked?.SafeInvoke(listItemData);
        }

        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    protected virtual void SetHighlighted(bool highlighted) {
        if (highlighted) {
            SetHighlightedState();
        } else {
            SetUnHighlightedState();
        }
    }

    protected virtual void SetHighlightedState() {
        if (isCanHighlight) {
            // Grows the robot by 20% in width and height only; z stays at 1.
            robotRoot.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        }
    }

    protected virtual void SetUnHighlightedState() {
        if (isCanHighlight) {
            robotRoot.transform.localScale = Vector3.one;
        }
    }

    protected virtual void SetEnabled(bool enabled) {
        if (enabled) {
            SetEnableState();
        } else {
            SetDisableState();
        }
    }

    protected virtual void SetEnableState() {
        disableShadowImage.gameObject.SetActive(false);
    }

    protected virtual void SetDisableState() {
        disableShadowImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// An interactible item shows its plain IsEnabled state; a non-interactible item always shows
    /// the disabled shadow.
    /// </summary>
    public virtual void SetInteractible(bool state) {
        if (state) {
            SetEnabled(listItemData.IsEnabled);
        } else {
            SetDisableState();
        }
    }

    protected void SetTitle(string text) {
        titleText.text = text;
    }

    protected void SetCharge(int curCharge, int maxCharge) {
        // Casting before dividing keeps the fraction: a charge of 30 out of 120 gives 0.25, where
        // integer division would give 0.
        chargeImage.fillAmount = (float) curCharge / maxCharge;
    }

    private void SetLevelText(int level) {
        levelText.text = level.ToString();
    }

    protected void SetSite(ESiteType siteType) {
        // Prefabs without a site icon skip this step.
        if (siteImage == null) {
            return;
        }

        SiteImage image = siteImages.Find(x => x.siteType == siteType);
        if (image != null) {
            siteImage.gameObject.SetActive(true);
            siteImage.sprite = image.siteTexture;
        } else {
            // Sites with no entry in siteImages hide the icon instead of keeping the previous
            // row's sprite.
            siteImage.gameObject.SetActive(false);
        }
    }

    protected void SetElement(EElementType elementType) {
        blurImage.color = elementsSettings.GetColor(elementType);
    }

    private void AddRobotModel() {
        if (robotModel != null) {
            Destroy(robotModel);
            robotModel = null;
        }

        // The prefab is picked by the robot's element and type. Parenting with worldPositionStays
        // false keeps the prefab's local values, and the next lines reset them so the model sits
        // at the root's origin at unit scale.
        var model = Instantiate(robotsSettings.GetRobotModel(listItemData.RobotData.Element, listItemData.RobotData.Type));
        model.transform.SetParent(robotModelRoot.transform, false);
        model.transform.localPosition = Vector3.zero;
        model.transform.localScale = Vector3.one;

        // Puts every part of the model on the layer named UI so it renders with the interface.
        SetLayerRecursively(model, LayerMask.NameToLayer("UI"));

        robotModel = model;
    }

    private void SetLayerRecursively(GameObject go, int layerNumber)
    {
        if (go == null) {
            return;
        }

        go.layer = layerNumber;

        // The true argument includes inactive children, so parts switched on later keep the layer;
        // the result also contains the root's own Transform.
        foreach (var trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    private void StopRobotAnimation()
    {
        if (robotModel == null) {
            return;
        }

        // Only the first Animator found, inactive ones included, is disabled; the loop breaks
        // after it.
        foreach (var anim in robotModel.GetComponentsInChildren<Animator>(true)) {
            if (anim != null) {
                anim.enabled = false;
                break;
            }
        }
    }

    private void OnDataRefreshed() {
        RefreshCellView();
    }
}
