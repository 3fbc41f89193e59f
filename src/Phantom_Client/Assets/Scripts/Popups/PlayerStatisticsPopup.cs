/*
 * Fills a player's status, level, game stage and battle counts from a PlayerProfile and closes
 * with true on OK. The profile is kept in a protected field for the chat subclass.
 */
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

// プレイヤーの統計値表示ポップアップ
public class PlayerStatisticsPopup : IngamePopup
{
    [SerializeField]
    private Text statusValue;
    [SerializeField]
    private Text levelValue;
    [SerializeField]
    private Text ownedRobotsValue;
    [SerializeField]
    private Text gameStageValue;
    [SerializeField]
    private Text wonBattlesValue;
    [SerializeField]
    private Text lostBattlesValue;

    // プレイヤーデータ
    protected PlayerProfile profile;

    // プレイヤーの情報表示を初期化
    public void Init(PlayerProfile playerData)
    {
        // Stored even when null, since the chat subclass builds its callback argument from this
        // field.
        profile = playerData;
        if (profile != null)
        {
            Debug.LogWarning(profile.ToString());
        }
        // With a null profile nothing below runs, and the texts keep whatever they showed before.
        if (playerData != null)
        {
            SetTitle(playerData.VisibleName);
            statusValue.text = (playerData.Online == true) ? "Avaliable" : "Unavaliable";
            levelValue.text = playerData.Level.ToString();
            // The owned-robots count is fixed at "1" and is not read from the profile.
            ownedRobotsValue.text = "1";
            gameStageValue.text = playerData.GameLevel.ToString();
            wonBattlesValue.text = playerData.Won.ToString();
            lostBattlesValue.text = playerData.Lost.ToString();
        }        
    }

    /// <summary>
    /// Overridden with an empty body; this popup shows no content text.
    /// </summary>
    public override void SetContentText(string contentStr)
    {
    }

    // OKボタンが押された時
    public void OnOkBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        Hide();
        if (onClosePopupAction != null)
        {
            onClosePopupAction(true);
        }
    }
}
