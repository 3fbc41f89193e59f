/*
 * A scroller cell that shows one avatar icon and works as a toggle in a shared ToggleGroup.
 * SetupItem fills the cell each time the scroller reuses it. OnSelectAvatar reports a pick through
 * onSelectedAvatar, using the icon id kept in cellIdentifier. Selection hides the frame and
 * changes the LayoutElement minimum size, and ChooseAvatarScreen answers by reloading its
 * scroller.
 */
using EnhancedUI.EnhancedScroller;
using Talnotor.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AvatarItem : EnhancedScrollerCellView
{
    [SerializeField]
    private Image avatar;

    [SerializeField]
    private Image frame;

    [SerializeField]
    private Toggle toggle;

    [SerializeField]
    private LayoutElement layout;

    [SerializeField]
    private Vector2 selectedSize;

    [SerializeField]
    private Vector2 normalSize;

    public Action<string, Sprite> onSelectedAvatar;

    /// <summary>
    /// Cells are reused, so the id, sprite, group and selected state are rewritten on every call.
    /// The size is applied directly, so the layout matches isSelected even when the toggle value
    /// did not change.
    /// </summary>
    public void SetupItem(string iconId, Sprite avatar, ToggleGroup toggleGroup, bool isSelected)
    {
        this.cellIdentifier = iconId;
        this.avatar.sprite = avatar;
        this.toggle.group = toggleGroup;
        this.toggle.isOn = isSelected;
        this.UpdateSelectionState(isSelected);
    }

    public void OnSelectAvatar(bool value)
    {
        // Only a switch to on reports the pick; switching off, as when another toggle in the group
        // takes over, only restores the normal look.
        if (value)
        {
            this.onSelectedAvatar.SafeInvoke(this.cellIdentifier, this.avatar.sprite);
        }
        this.UpdateSelectionState(value);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
    }

    public void SelectAvatar()
    {
        this.toggle.isOn = true;
    }

    public string GetIconId()
    {
        return this.cellIdentifier;
    }

    public Sprite GetIcon()
    {
        return this.avatar.sprite;
    }

    public float CellHeight()
    {
        return this.layout.minHeight;
    }

    public float CellWidth()
    {
        return this.layout.minWidth;
    }

    /// <summary>
    /// Selected cells lose the frame and take selectedSize, while the others show the frame at
    /// normalSize.
    /// </summary>
    private void UpdateSelectionState(bool isSelected)
    {
        this.frame.enabled = !isSelected;
        this.layout.minHeight = (isSelected ? this.selectedSize.y : this.normalSize.y);
        this.layout.minWidth = (isSelected ? this.selectedSize.x : this.normalSize.x);
    }
}
