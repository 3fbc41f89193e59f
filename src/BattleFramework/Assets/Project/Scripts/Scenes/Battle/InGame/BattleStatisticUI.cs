/*
 * Fills the end-of-battle result panel: a winner or loser banner, the elapsed time, the score and
 * a robot-catch message.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleStatisticUI : MonoBehaviour
{

    [SerializeField]
    private GameObject WinnerText;

    [SerializeField]
    private GameObject LoserText;

    [SerializeField]
    private Text TimeInBattleText;

    [SerializeField]
    private Text ScoreForBattleText;

    [SerializeField]
    private Text MessCatchRobot;

    private const string TIME_FORMAT = "Time in battle: {0:0}:{1:00}:{2:00}";
    private const string SCORE_FORMAT = "Score: {0}";

    private string FormatTime(int seconds)
    {
        // Splits seconds into h:mm:ss; for 3725, 3725/3600 gives 1 hour, 125/60 gives 2 minutes
        // and 3725%60 gives 5 seconds, shown as 1:02:05.
        return string.Format(TIME_FORMAT, seconds / 3600, seconds % 3600 / 60, seconds % 60);
    }

    public void SetWinner(bool isWinner)
    {
        WinnerText.SetActive(isWinner);
        LoserText.SetActive(!isWinner);
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);

    }

    public void SetTime(int time)
    {
        // The incoming time is in milliseconds; integer division drops the remainder, so 61999
        // shows as 0:01:01.
        TimeInBattleText.text = FormatTime(time/1000);
        Debug.Log(TimeInBattleText.text);
    }

    public void SetScore(int score)
    {
        ScoreForBattleText.text = string.Format(SCORE_FORMAT, score.ToString());
    }

    public void SetMessageCatchRobot(string message)
    {
        MessCatchRobot.text = message;
    }
}
