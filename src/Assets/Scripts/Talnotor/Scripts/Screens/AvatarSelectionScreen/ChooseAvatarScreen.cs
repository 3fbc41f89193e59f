/*
 * Lets the player pick a profile icon from the server icon set shown in an EnhancedScroller, then
 * saves it through GameSparksManager. Init loads the icons, builds two index maps between scroller
 * positions and icon ids, makes this screen the scroller delegate, and preselects the profile's
 * current avatar or else the first icon. Every pick goes through OnSelectAvatar, which updates the
 * preview and reloads the scroller so the chosen cell is drawn larger. After a successful save the
 * profile is refreshed, and the player goes on to the specialization choice or back, depending on
 * whether both specializations are set.
 */
using EnhancedUI.EnhancedScroller;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.ProfileIcon;
using Talnotor.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChooseAvatarScreen : IngameScreen, IEnhancedScrollerDelegate
{
    [SerializeField]
    private Image currentSelectedAvatar;

    [SerializeField]
    private GameObject backBtn;

    [SerializeField]
    private EnhancedScroller scroller;

    [SerializeField]
    private AvatarItem prefab;

    [SerializeField]
    private ToggleGroup toggleGroup;

    /// <summary>
    /// Id of the highlighted icon; an empty string means nothing is picked, and OnOkButtonClick
    /// rejects that.
    /// </summary>
    private string currentSelectedAvatarId;

    private Dictionary<string, Sprite> iconsList;

    /// <summary>
    /// Maps a scroller data index to an icon id, and iconsIdsIndexes is its inverse;
    /// PrepareIconsScroll rebuilds both.
    /// </summary>
    private Dictionary<int, string> iconsIndexes;

    private Dictionary<string, int> iconsIdsIndexes;

    private Action<string, Sprite> onSelectCallback;

    private Coroutine waitForEndFrameRoutine;

    /// <summary>
    /// SetupScroll replaces this with the prefab's width or height along the scroll axis, so 365
    /// only applies before that call.
    /// </summary>
    private float cellSize = 365f;

    /// <summary>
    /// Size given to the selected cell; unlike cellSize, it is never recomputed from the prefab.
    /// </summary>
    private float cellSizeSelected = 409f;

    public void OnOkButtonClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
        // Guards against the empty id set in AfterShow; without a pick, no request is sent.
        if (this.currentSelectedAvatarId.Equals(string.Empty))
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("screen.chooseavatar.popup.warning.message"), null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
            return;
        }
        BasePlayerProfile.ProfileIcon avatar = new BasePlayerProfile.ProfileIcon(EIconType.server, this.currentSelectedAvatarId);
        // Guests send an empty string, and other players resend the value saved under the
        // StoredPwd key along with the new icon.
        string pass = (!GameData.Instance.IsGuest) ? PlayerPrefs.GetString("StoredPwd") : string.Empty;
        GameSparksManager.Instance.ChangePlayerCreds(pass, null, null, null, avatar, new Action<bool, string>(this.OnAvatarChangedCallback));
    }

    private void OnSelectAvatar(string iconId, Sprite selectedAvatar)
    {
        this.currentSelectedAvatar.sprite = selectedAvatar;
        this.currentSelectedAvatarId = iconId;
        // Reloading at the current normalized position keeps the view in place while
        // GetCellViewSize is asked again, so the new selection grows to cellSizeSelected and the
        // old one shrinks.
        this.scroller.ReloadData(this.scroller.NormalizedScrollPosition);
    }

    private void InitAvatarsScroll()
    {
        this.iconsList = ProfileIconsManager.Instance.GetServerIcons();
        // An empty icon set skips SetupScroll, so the index maps stay null; MoveToSelectedAvatar
        // then falls back to MoveToFirstAvatar, which returns early on the empty list.
        if (this.iconsList.Count == 0)
        {
            Debug.LogWarning("List with icons is empty");
            return;
        }
        this.SetupScroll(new Action<string, Sprite>(this.OnSelectAvatar));
    }

    public override void AfterShow()
    {
        this.currentSelectedAvatarId = string.Empty;
    }

    public override void Init()
    {
        this.InitAvatarsScroll();
        // The back button shows only when the profile already has avatar data, so a player without
        // an avatar has to pick one here.
        this.backBtn.SetActive(!string.IsNullOrEmpty(GameData.MyProfile.Avatar.Data));
        this.MoveToSelectedAvatar();
    }

    private void MoveToSelectedAvatar()
    {
        if (GameData.MyProfile != null && GameData.MyProfile.Avatar.Data != null)
        {
            this.MoveToSelectedAvatar(GameData.MyProfile.Avatar.Data);
        }
        else
        {
            this.MoveToFirstAvatar();
        }
    }

    private void OnAvatarChangedCallback(bool result, string errorMessage)
    {
        if (result)
        {
            if (GameData.MyProfile != null)
            {
                GameData.MyProfile.Update(new Action(this.OnUpdateOwnPlayerProfileData));
            }
            ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("screen.chooseavatar.popup.message"), null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
        }
        else
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, errorMessage, null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
        }
    }

    private void OnUpdateOwnPlayerProfileData()
    {
        Debug.Log("OwnPlayerProfile updated");
        // A player missing either specialization is sent to ChooseSpecializationScreen after this
        // screen is hidden and removed; otherwise the screen goes back.
        if (GameData.MyProfile.RobotSpecialization == ERobotSpecializationType.Unknown || GameData.MyProfile.AuxiliarySpecialization == EPlayerSpecializationType.Unknown)
        {
            this.Hide();
            ScreensManager.RemoveScreen(EScreenType.ChooseAvatarScreen, false);
            ScreensManager.ShowScreen(EScreenType.ChooseSpecializationScreen, true);
        }
        else
        {
            this.GoBack();
        }
    }

    public void SetupScroll(Action<string, Sprite> onSelectCallback)
    {
        this.onSelectCallback = onSelectCallback;
        float prefabSize;
        if (this.scroller.scrollDirection == EnhancedScroller.ScrollDirectionEnum.Horizontal)
        {
            prefabSize = this.prefab.GetComponent<RectTransform>().rect.width;
        }
        else
        {
            prefabSize = this.prefab.GetComponent<RectTransform>().rect.height;
        }
        // For example, a horizontal scroller with a prefab 365 wide gives unselected cells 365 and
        // the selected cell 409.
        this.cellSize = prefabSize;
        this.PrepareIconsScroll();
        this.scroller.Delegate = this;
        // Children are not force-expanded and align to the middle left, so the content layout does
        // not stretch the cells.
        HorizontalLayoutGroup contentLayout = this.scroller.ScrollRect.content.GetComponent<HorizontalLayoutGroup>();
        contentLayout.childForceExpandHeight = false;
        contentLayout.childForceExpandWidth = false;
        contentLayout.childAlignment = TextAnchor.MiddleLeft;
    }

    public void MoveToSelectedAvatar(string iconId)
    {
        int index;
        // The ?? keeps the lookup working when InitAvatarsScroll returned early on an empty list
        // and the index maps were never built.
        bool found = (this.iconsIdsIndexes ?? new Dictionary<string, int>()).TryGetValue(iconId, out index);
        if (!found)
        {
            this.MoveToFirstAvatar();
            return;
        }
        this.currentSelectedAvatarId = iconId;
        // Goes through the same callback as a tap, so the preview and the enlarged cell match the
        // saved avatar.
        this.onSelectCallback.Invoke(iconId, this.iconsList[iconId]);
        // The jump waits until ScrollInitializedCondition holds, that is, until the scroll rect is
        // larger than one cell.
        this.waitForEndFrameRoutine = base.StartCoroutine(this.WaitForConditionEachFrame(new Func<bool>(this.ScrollInitializedCondition), new Action<int>(this.JumpAction), index));
    }

    public void MoveToFirstAvatar()
    {
        if (this.iconsList == null || this.iconsList.Count == 0)
        {
            return;
        }
        int index = 0;
        // Index 0 is the first key in the icon dictionary's enumeration order, as recorded by
        // PrepareIconsScroll.
        string iconId = this.iconsIndexes[index];
        this.currentSelectedAvatarId = iconId;
        this.onSelectCallback.Invoke(iconId, this.iconsList[iconId]);
        this.waitForEndFrameRoutine = base.StartCoroutine(this.WaitForConditionEachFrame(new Func<bool>(this.ScrollInitializedCondition), new Action<int>(this.JumpAction), index));
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // Cells come from the scroller's reuse pool, so SetupItem resets their state, and
        // onSelectedAvatar is assigned rather than added to.
        AvatarItem avatarItem = scroller.GetCellView(this.prefab) as AvatarItem;
        string iconId = this.iconsIndexes[dataIndex];
        avatarItem.SetupItem(iconId, this.iconsList[iconId], this.toggleGroup, iconId.Equals(this.currentSelectedAvatarId));
        avatarItem.onSelectedAvatar = this.onSelectCallback;
        return avatarItem;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        int selectedIndex;
        // Only the cell whose index matches the current id gets cellSizeSelected; with no id set,
        // or an id that is not found, every cell uses cellSize.
        if (this.currentSelectedAvatarId != null && this.iconsIdsIndexes.TryGetValue(this.currentSelectedAvatarId, out selectedIndex))
        {
            float size;
            if (selectedIndex == dataIndex)
            {
                size = this.cellSizeSelected;
            }
            else
            {
                size = this.cellSize;
            }
            return size;
        }
        return this.cellSize;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return this.iconsList.Count;
    }

    private void PrepareIconsScroll()
    {
        this.iconsIndexes = new Dictionary<int, string>();
        this.iconsIdsIndexes = new Dictionary<string, int>();
        int index = 0;
        // Indexes follow dictionary enumeration order: keys a, b, c give 0→a, 1→b, 2→c and a→0,
        // b→1, c→2. Dictionary keys are unique, so Add cannot meet a duplicate.
        foreach (KeyValuePair<string,  Sprite> current in this.iconsList)
        {
            this.iconsIndexes.Add(index, current.Key);
            this.iconsIdsIndexes.Add(current.Key, index);
            index++;
        }
    }

    private bool ScrollInitializedCondition()
    {
        // WaitForConditionEachFrame polls this once per frame, and the jump is held back until the
        // scroll rect is larger than a single cell.
        return this.scroller.ScrollRectSize > this.cellSize;
    }

    private void JumpAction(int index)
    {
        // Jumps at once with no tween, and the completion callback reloads the data so cell sizes
        // are recomputed at the new position.
        this.scroller.JumpToDataIndex(index, 0f, 0f, true, EnhancedScroller.TweenType.immediate, 0f, new Action(this.OnJumpCompleteCallback), EnhancedScroller.LoopJumpDirectionEnum.Closest);
    }

    private IEnumerator WaitForConditionEachFrame(Func<bool> condition, Action<int> actionToExecute, int data)
    {
        // If the condition already holds, the action runs at once without waiting a frame.
        while (!condition())
        {
            yield return null;
        }
        actionToExecute.SafeInvoke(data);
        yield break;
    }

    private void OnJumpCompleteCallback()
    {
        this.scroller.ReloadData(this.scroller.NormalizedScrollPosition);
    }
}
