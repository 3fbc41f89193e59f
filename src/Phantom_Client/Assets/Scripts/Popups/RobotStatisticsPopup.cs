/*
 * Shows a Robot's site type as its status, along with its level, skill count, charge as HP, and
 * win and loss counts. It closes with true on OK.
 */
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

// ロボットの情報表示するポップアップ
public class RobotStatisticsPopup : IngamePopup
{
    // ロボットのステータス
    [SerializeField]
    private Text statusValue;
    [SerializeField]
    private Text levelValue;
    [SerializeField]
    private Text skillsUnlockedValue;
    [SerializeField]
    private Text hpValue;
    [SerializeField]
    private Text wonBattlesValue;
    [SerializeField]
    private Text lostBattlesValue;

    private void Start()
    {

    }

    private void Update()
    {

    }

    // ロボット情報表示を初期化
    public void Init(Robot robotData)
    {
        // robotData, its Site and its Stats must be non-null, since none of them is checked before
        // use.
        SetTitle(robotData.Name);
        statusValue.text = robotData.Site.SiteType.ToString();
        levelValue.text = robotData.Level.ToString();
        // Counts every entry in Skills, with no filtering by skill type.
        skillsUnlockedValue.text = robotData.Skills.Count.ToString();
        hpValue.text = robotData.Charge.ToString();
        wonBattlesValue.text = robotData.Stats.Wins.ToString();
        lostBattlesValue.text = robotData.Stats.Loses.ToString();
    }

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
