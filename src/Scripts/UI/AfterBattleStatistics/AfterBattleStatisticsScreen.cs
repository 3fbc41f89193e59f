/*
 * Shows the result of the last battle from BattleController's statistics. Init clears earlier stat
 * rows, and InitStats picks win or lose styling from the settings. It then adds a player XP row,
 * one row per robot, one per nonzero currency, and a card for a caught robot if there is one.
 * Every row goes through AddStatItem, which picks the list or currency container and the matching
 * prefab. The OK button hides all screens and loads the world scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates.Battle;
using UnityEngine.SceneManagement;
using Talnotor.DataTemplates;

public class AfterBattleStatisticsScreen : IngameScreen
{
    [SerializeField]
    private GameObject statItemPrefab;
    [SerializeField]
    private GameObject resourceItemPrefab;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text additionalMessageText;
    [SerializeField]
    private Text rewardsText;
    [SerializeField]
    private Text joinedRobotText;
    [SerializeField]
    private Transform statItemsListRoot;
    [SerializeField]
    private ABRobotItem caughtRobot;
    [SerializeField]
    private Transform robotRoot;
    [SerializeField]
    private Transform currenciesRoot;
    [SerializeField]
    private GameObject sbCaughtRobot;
    [SerializeField]
    private Image backgroundImg;
    [SerializeField]
    private Image iconBlurImg;
    [SerializeField]
    private Image thumbBlurImg;
    [SerializeField]
    private Image btnImg;
    [SerializeField]
    private Image btnBlurImg;
    [SerializeField]
    private Image btnPressedImg;
    [SerializeField]
    private Transform thumbTransform;
    [SerializeField]
    private VerticalLayoutGroup statsVLG;
    [SerializeField]
    private AfterBattleStatisticSettings ABSettings;
    [SerializeField]
    private ElementsSettings elementsSettings;
    [SerializeField]
    private CurrenciesSettings currenciesSettings;

    public override void Init()
    {
        ClearAllStats();
        InitStats(BattleController.Instance.BattleStatisticData);
    }

    public void OnOkBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        ScreensManager.HideAllScreens();
        SceneManager.LoadScene("WorldScene");
    }

    private void InitStats(BattleStatistic battleStatistic)
    {
        if (battleStatistic == null)
        {
            Debug.LogError("Missed after battle statistics");
            return;
        }
        
        // The result enum is reached by a cast, so the settings enum must keep the win result at 0
        // and the loss result at 1.
        int ptr = battleStatistic.IsWinner ? 0 : 1;
        AfterBattleStatisticSettings.EBattleResultType result = (AfterBattleStatisticSettings.EBattleResultType)ptr;
        AfterBattleStatisticSettings.BattleResult resultData = ABSettings.GetBattleResultData(result);

        backgroundImg.sprite = resultData.background;
        thumbBlurImg.color = resultData.blurColor;
        iconBlurImg.color = resultData.blurColor;
        thumbTransform.localScale = resultData.thumbScale;
        btnBlurImg.color = resultData.buttonBlur;
        btnImg.color = resultData.buttonColor;
        btnPressedImg.color = resultData.buttonBlur;

        if (battleStatistic.IsWinner)
        {
            titleText.text = LocalizationManager.GetLocalizedString("screen.afterbattlerewards.win.title");
            additionalMessageText.enabled = false;
            rewardsText.enabled = false;
        }
        else
        {
            titleText.text = LocalizationManager.GetLocalizedString("screen.afterbattlerewards.lose.title");
            additionalMessageText.enabled = true;
            rewardsText.enabled = true;
            additionalMessageText.text = LocalizationManager.GetLocalizedString("screen.afterbattlerewards.lose.message");
            rewardsText.text = LocalizationManager.GetLocalizedString("screen.afterbattlerewards.reward.title");
        }

        // The format signs nonzero values: 5 becomes +5, -3 stays -3 and 0 prints as 0.
        AddStatItem(LocalizationManager.GetLocalizedString("screen.afterbattlerewards.playerxp.title"),
            battleStatistic.PlayerXP.ToString("+#;-#;0"), string.Empty, resultData.textColor, ABSettings.ProfileIcon, 
            ABSettings.ProfileIconBlur, Color.white, false);

        foreach (var robot in battleStatistic.Robots)
        {
            Sprite elementIcon = elementsSettings.GetSprite(robot.Value.Element);
            Color bgColor = elementsSettings.GetColor(robot.Value.Element);

            string robotName = robot.Value.Name;
            int maxNameCharCountWithSuffix = TalnotorManager.Instance.IngameSettings.BattleStartRobotNameLength;
            int suffixLength = TalnotorManager.Instance.IngameSettings.ProfileNameExceedSuffix.Length;

            // Names longer than the limit are cut so that name plus suffix fits it. With a limit
            // of 12 and a 3-character suffix, a 15-character name keeps its first 9 characters and
            // gets the suffix, 12 in total.
            robotName = robotName.Length <= maxNameCharCountWithSuffix ? robotName :
                string.Format("{0}{1}", robotName.Substring(0, maxNameCharCountWithSuffix - suffixLength), TalnotorManager.Instance.IngameSettings.ProfileNameExceedSuffix);

            // Robot rows show the signed XP first and the SP second, with the element icon and
            // color.
            AddStatItem(robotName,
                robot.Value.XP.ToString("+#;-#;0"), robot.Value.SP.ToString(),
                resultData.textColor, elementIcon, bgColor, Color.white, false);
        }

        // The container shows when any currency entry exists, while entries of 0 get no row.
        currenciesRoot.gameObject.SetActive(battleStatistic.Currencys.Count > 0);
        foreach (var currency in battleStatistic.Currencys)
        {
            if (currency.Value == 0)
                continue;

            AddStatItem(string.Empty, currency.Value.ToString(), string.Empty,
                resultData.textColor, currenciesSettings.GetSprite(currency.Key), currenciesSettings.GetColor(currency.Key), Color.white, true);
        }

        if (battleStatistic.CaughtRobot != null)
        {
            // Bottom padding of the stats list is removed when the caught robot card is shown.
            statsVLG.padding.bottom = 0;
            sbCaughtRobot.SetActive(true);
            caughtRobot.UpdateByData(battleStatistic.CaughtRobot);

            // The localized message is a format string that takes the caught robot's name as its
            // first argument.
            joinedRobotText.text = string.Format(LocalizationManager.GetLocalizedString("screen.afterbattlerewards.joinedrobot.message"), battleStatistic.CaughtRobot.Name);
        }
        else
        {
            sbCaughtRobot.SetActive(false);
        }
    }

    private void AddStatItem(string title, string firstValue, string secondValue, Color valueColor, Sprite icon, Color blur, Color iconColor, bool isCurrency)
    {
        Transform parent = isCurrency ? currenciesRoot : statItemsListRoot;
        GameObject itemPrefab = isCurrency ? resourceItemPrefab : statItemPrefab;

        ABSStatItem item = Instantiate(itemPrefab).GetComponent<ABSStatItem>();
        // SetParent with false keeps the prefab's local layout values instead of its world
        // position; scale is still reset to 1 afterwards.
        item.transform.transform.SetParent(parent, false);

        item.transform.localScale = Vector3.one;

        item.InitStat(title, firstValue, secondValue, valueColor, icon, blur, iconColor, isCurrency);
    }

    private void ClearAllStats()
    {
        // Passing true also finds inactive items; only the list root is searched, not the currency
        // container.
        foreach (var item in statItemsListRoot.transform.GetComponentsInChildren<ABSStatItem>(true))
        {
            Destroy(item.gameObject);
        }
    }
}
