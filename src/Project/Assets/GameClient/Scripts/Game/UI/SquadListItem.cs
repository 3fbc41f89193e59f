/*
 * One friend row: shows name, icon, level and online status from a FriendProfile, and raises
 * clickEvent with itself when the invite button is pressed.
 */
using System;
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SquadListItem : MonoBehaviour
{
    //
    //- EDITOR
    [SerializeField]
    private Text            NameText;

    [SerializeField]
    private Image           Icon;

    [SerializeField]
    private Text            LevelText;

    [SerializeField]
    private Text            StatusText;

    [SerializeField]
    protected Button        InviteBtn;

    [Serializable]
    public class SquadListItemEvent : UnityEvent<SquadListItem>
    {
    }

    public SquadListItemEvent clickEvent;

    protected FriendProfile playerData;
    public FriendProfile PlayerData
    {
        get { return playerData; }
        set
        {
            playerData = value;
            Refresh();
        }
    }

    public void SetButtonTitle(string title)
    {
        InviteBtn.GetComponentInChildren<Text>().text = title;
    }

    public virtual void Refresh()
    {
        // A null profile shows "###" placeholders and counts as offline.
        NameText.text = playerData == null ? "###" : playerData.VisibleName;
        Icon.sprite = playerData == null ? null : playerData.Icon;
        LevelText.text = (playerData == null ? "###" : string.Format("Level: {0}", playerData.Level));
        StatusText.text = playerData == null || !playerData.Online ? "<b><color=red>Offline</color></b>" : "<b><color=lime>Online</color></b>";
        // Inviting is allowed only for an online friend who does not already have a coop
        // invitation.
        if (InviteBtn != null)
            InviteBtn.interactable = playerData != null && playerData.HasCoopInvitation == false && playerData.Online;
    }

    protected virtual void Start()
    {
        if (InviteBtn != null)
        {
            // Clears other listeners so the button calls only this handler. clickEvent is created
            // below if missing, before the first Refresh.
            InviteBtn.onClick.RemoveAllListeners();
            InviteBtn.onClick.AddListener(InviteBtn_Clicked);
        }
        if (clickEvent == null)
        {
            clickEvent = new SquadListItemEvent();
        }

        Refresh();
    }

    protected virtual void InviteBtn_Clicked()
    {
        if (InviteBtn != null)
        {
            // The button stays disabled until the next Refresh, so repeated presses do not raise
            // clickEvent again.
            InviteBtn.interactable = false;
        }
        clickEvent.Invoke(this);
    }
}
