/*
 * Holds designer-tuned game values in one ScriptableObject asset created from the editor menu,
 * each exposed through a read-only property. These include profile name limits, matchmaking delay,
 * waiting screens, maintenance alert data, scene names and nested chat limits.
 */
using System.Collections.Generic;
using Talnotor.UI;
using UnityEngine;

[CreateAssetMenu(fileName = "Settings", menuName = "Create settings")]
public class Settings : ScriptableObject
{
    [SerializeField] protected Sprite defaultPlayerProfilePicture;
    public Sprite DefaultProfilePicture { get { return defaultPlayerProfilePicture; } }

    [SerializeField]
    protected int profileNameVisibleLength = 50;
    /// <summary>
    /// With the defaults, 50 minus the three-character "..." gives 47; a suffix longer than the
    /// configured length yields a negative value.
    /// </summary>
    public int ProfileNameVisibleLength { get { return profileNameVisibleLength - profileNameExceedSuffix.Length; } }

    [SerializeField]
    protected string profileNameExceedSuffix = "...";
    public string ProfileNameExceedSuffix { get { return profileNameExceedSuffix; } }

    [SerializeField]
    protected float matchmakingCompletionDelay = 3f;
    public float MatchmakingCompletionDelay { get { return matchmakingCompletionDelay; } }


    [SerializeField]
    protected List<BasicWaitingScreen> waitingScreens = new List<BasicWaitingScreen>();
    public List<BasicWaitingScreen> WaitingScreens { get { return waitingScreens; } }

    [SerializeField]
    private Sprite defaultQuestIcon;
    public Sprite DefaultQuestIcon { get { return defaultQuestIcon; }}


    [SerializeField] private MaintenanceAlert maintenanceAlertPrefab;
    public MaintenanceAlert MaintenanceAlertPrefab { get { return maintenanceAlertPrefab; } }

    [SerializeField] private int maintenanceAlertSeconds;
    public int MaintenanceAlertSeconds { get { return maintenanceAlertSeconds; } }

    [SerializeField] private string battleSceneName;
    public string BattleSceneName { get { return battleSceneName; } }

    [SerializeField] private string mapSceneName;
    public string MapSceneName { get { return mapSceneName; } }

    [SerializeField] private int battleStatRobotNameLength;
    public int BattleStartRobotNameLength { get { return battleStatRobotNameLength; } }

	[SerializeField]
	private IngameChatSettings chatSettings = new IngameChatSettings();
	public IngameChatSettings ChatSettings { get { return chatSettings; } }
}
