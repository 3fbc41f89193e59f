/*
 * Extends the player statistics popup with chat, ban and blacklist buttons. Each button hides the
 * popup and, if its callback is set, passes it a BasePlayerProfile built from the shown profile.
 * It then calls the close callback with true.
 */
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatisticsChatPopup : PlayerStatisticsPopup
{
    public System.Action<BasePlayerProfile> onChat;
    public System.Action<BasePlayerProfile> onBan;
    public System.Action<BasePlayerProfile> onBlacklist;

    /// <summary>
    /// Builds a new BasePlayerProfile from profile on every read, so each callback gets its own
    /// object.
    /// </summary>
    private BasePlayerProfile PlayerSort
    {
        get { return new BasePlayerProfile(profile); }
    }

    // チャットボタンが押された時
    public void OnChatBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        Hide();
        if (onChat != null)
        {
            onChat(PlayerSort);
        }
        if (onClosePopupAction != null)
        {
            onClosePopupAction(true);
        }
    }

    // 追放ボタンが押された時
    public void OnBanBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        Hide();
        if (onBan != null)
        {
            onBan(PlayerSort);
        }
        if (onClosePopupAction != null)
        {
            onClosePopupAction(true);
        }
    }

    // ブラックリストボタンが押された時
    public void OnBlacklistBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        Hide();
        if (onBlacklist != null)
        {
            onBlacklist(PlayerSort);
        }
        if (onClosePopupAction != null)
        {
            onClosePopupAction(true);
        }
    }
}
