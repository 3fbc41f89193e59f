/*
 * A slot showing one weapon or power-up part, with a placeholder icon when empty and a selection
 * image toggled by IsSelected. OnSlotClick flips the selection, calls OnClick and plays the click
 * sound. The UpdateByData overloads pick the icon from itemsSettings by the part template's item
 * id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Talnotor.DataTemplates;
using static Talnotor.DataTemplates.Robot;


public class RPPartSlot : MonoBehaviour
{
    #region Editor Data

    [SerializeField]
    private Image defaultIconImage = null;
    [SerializeField]
    private Image iconImage = null;
    [SerializeField]
    private Image selectedImage = null;

    [SerializeField]
    private ItemsSettings itemsSettings = null;

    #endregion // Editor Data

    #region Fields

    private bool isSelected = false;

    private System.Action onClick = null;

    #endregion // Fields


    #region Properties

    /// <summary>
    /// Must be set before the slot is clicked, since OnSlotClick calls it directly.
    /// </summary>
    public System.Action OnClick
    {
        get { return onClick; }
        set { onClick = value; }
    }

    public bool IsSelected
    {
        get { return isSelected; }
        set { Select(value); }
    }

    #endregion // Properties


    #region Unity Methods

    private void Start()
    {
    
    }

    private void Update()
    {
    
    }
    
    #endregion // Unity Methods


    #region Public Methods

    public void Init()
    {

    }

    private void Select(bool value)
    {
        isSelected = value;
        selectedImage.gameObject.SetActive(isSelected);
    }

    /// <summary>
    /// The selection flips before onClick runs, so the handler reads the new IsSelected value.
    /// </summary>
    public void OnSlotClick()
    {
        Select(!isSelected);
        onClick();

        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
    }

    /// <summary>
    /// Null shows the placeholder and hides the icon; otherwise the weapon icon replaces the
    /// placeholder.
    /// </summary>
    public void UpdateByData(SWeapon weapon)
    {
        if (weapon == null)
        {
            defaultIconImage.gameObject.SetActive(true);
            iconImage.gameObject.SetActive(false);
        }
        else
        {
            defaultIconImage.gameObject.SetActive(false);
            iconImage.gameObject.SetActive(true);
            iconImage.sprite = itemsSettings.GetWeaponIcon(weapon.Template.ItemId);
        }
    }
    /// <summary>
    /// Follows the same rule as the weapon overload, but the icon comes from the power-up icon
    /// lookup.
    /// </summary>
    public void UpdateByData(SPowerup powerup)
    {
        if (powerup == null)
        {
            defaultIconImage.gameObject.SetActive(true);
            iconImage.gameObject.SetActive(false);
        }
        else
        {
            defaultIconImage.gameObject.SetActive(false);
            iconImage.gameObject.SetActive(true);
            iconImage.sprite = itemsSettings.GetPowerupIcon(powerup.Template.ItemId);
        }
    }
    
    #endregion // Public Methods
}
