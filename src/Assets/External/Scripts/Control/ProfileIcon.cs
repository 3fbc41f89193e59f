/*
 * Shows a player's picture, name and level. Refresh asks GameSparksManager for the profile of an
 * id and shows a local busy indicator in the meantime. The reply goes to OnRefresh, which hides
 * the indicator and passes the first profile to UpdateInfo. UpdateInfo either fills the fields or
 * falls back to Reset. onRefresh fires after a server reply, and onUpdate fires after every
 * UpdateInfo.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using Talnotor.Responses;
using UnityEngine;
using UnityEngine.UI;

public class ProfileIcon : MonoBehaviour {
    [SerializeField] protected Settings   settings;
    [SerializeField] protected Image      profileIconImage;
    [SerializeField] protected Text       playerNameText;
    [SerializeField] protected Text       playerLevelText;
    public                     Action<ProfileIcon> onRefresh;
    public                     Action<ProfileIcon> onUpdate;

    protected string     storedProfileId;
    protected IUIScreen  busyIndicator;
    /// <summary>
    /// The level is passed as argument {0}, and derived classes can change the wording.
    /// </summary>
    protected string     levelFormatString = "{0}";
    public    string     ProfileId => storedProfileId;

    protected virtual void OnRefresh(GetPlayersInfoResponse response) {
        HideBusyIndicator();
        // An empty reply resets the display.
        UpdateInfo(response.Profiles.Count > 0 ? response.Profiles[0] : null);
        onRefresh?.SafeInvoke(this);
    }

    /// <summary>
    /// storedProfileId is kept, so a later Refresh without an argument requests the same player
    /// again.
    /// </summary>
    public virtual void Reset() {
        profileIconImage.sprite = settings.DefaultProfilePicture;
        playerLevelText.text    = string.Format(levelFormatString, 1);
        playerNameText.text     = string.Empty;
    }

    public virtual void UpdateInfo(PlayerProfile profile) {
        if (profile == null) {
            Reset();
        } else {
            storedProfileId     = profile.Id;
            profileIconImage.sprite = profile.Icon != null ? profile.Icon : settings.DefaultProfilePicture;
            var playerName = profile.VisibleName;
            // Names longer than ProfileNameVisibleLength are cut and given the suffix; with a
            // length of 10, a 14-character name shows its first 10 characters plus the suffix.
            playerNameText.text = playerName.Length <= settings.ProfileNameVisibleLength ? playerName : $"{playerName.Substring(0, settings.ProfileNameVisibleLength)}{settings.ProfileNameExceedSuffix}";
            playerLevelText.text = string.Format(levelFormatString, profile.Level);
        }

        onUpdate?.SafeInvoke(this);
    }

    public virtual void Refresh(string profileId = null) {
        // A non-empty argument takes precedence over the stored id; with neither, no request is
        // made.
        var id = !string.IsNullOrEmpty(profileId) ? profileId : storedProfileId;
        if (!string.IsNullOrEmpty(id)) {
            ShowBusyIndicator();
            GameSparksManager.Instance.GetPlayersInfo(new List<string> {id}, OnRefresh);
        }
    }

    public virtual void ShowBusyIndicator() {
        // Only one indicator is created, however many requests are pending.
        if (busyIndicator == null) {
            busyIndicator = WaitingScreenManager.ShowLocal(transform as RectTransform);
        }
    }

    public virtual void HideBusyIndicator() {
        if (busyIndicator != null) {
            busyIndicator.ManualHide();
            busyIndicator = null;
        }
    }
}
