/*
 * A clickable category tab for an EVGType set in the inspector. SetIsSelected stores the flag and
 * shows or hides all three highlight images together. A click reports the tab's category through
 * OnClick and plays the UI sound, and leaves any change of selection to the listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Talnotor.DataTemplates;
using Talnotor.Extensions;

public class MSCategoryTab : MonoBehaviour, IPointerClickHandler
{
    #region Fields

    [SerializeField]
    private EVGType categoryType = EVGType.Unknown;
    [SerializeField]
    private Image categoryIcon;
    [SerializeField]
    private Image selectedBlurLeft;
    [SerializeField]
    private Image selectedBlurRight;
    [SerializeField]
    private Image selectedBlurInner;

    private bool isSelected;

    #endregion

    #region Events

    public Action<EVGType> OnClick;

    #endregion

    #region Properties

    public bool IsSelected { get { return isSelected; } }

    public EVGType CategoryType { get { return categoryType; } }

    #endregion

    #region Unity lifecycle

    private void Start()
    {

    }

    private void Update()
    {

    }

    #endregion

    #region Methods

    public void SetIsSelected(bool value)
    {
        isSelected = value;

        selectedBlurLeft.gameObject.SetActive(isSelected);
        selectedBlurRight.gameObject.SetActive(isSelected);
        selectedBlurInner.gameObject.SetActive(isSelected);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick.SafeInvoke(categoryType);
        SoundManager.Instance.PlayUiAudio();
    }

    #endregion
}
