/*
 * Drives the robot construction screen. Selecting a robot in the list panel asks the server for
 * the parts that robot needs, and the reply fills the view, the part slots, the found-parts text
 * and the build button. Building sends a create-robot request. On success, local robot data is
 * refreshed, the robots list is requested and the parts for the built robot are loaded again. The
 * global waiting screen is shown before each server call and hidden in the callbacks, including
 * the error paths. The current robot and whether it can be built change only when a parts reply
 * arrives, or are reset by Init.
 */
using System.Collections.Generic;
using TalnotorTestErrorProject;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.Responses;
using Talnotor.DataTemplates;

public class RobotConstructionScreen : IngameScreen
{
    [SerializeField]
    private RobotConstractionListPanel robotsListPanel;
    [SerializeField]
    private RobotConstractionView robotConstractionView;
    [SerializeField]
    private GameObject partItemsRoot;
    [SerializeField]
    private GameObject partItemPrefab;
    [SerializeField]
    private Text partsFoundText;
    [SerializeField]
    private Button buildButton;
    [SerializeField]
    private Image buildBtnImageForDisabled;
    [SerializeField]
    private Color buildBtnDisabledColor;
    /// <summary>
    /// Set only from the server's IsCanConstruction; OnBuildBtnClick checks it again, so no request
    /// is sent while it is false.
    /// </summary>
    private bool isCurrentRobotCanConstract = false;
    private List<RobotConstructionPartItem> partItemsList = new List<RobotConstructionPartItem>();
    private EElementType currentRobotElement = EElementType.Unknown;
    private ERobotType currentRobotType = ERobotType.Unknown;

    void Start()
    {
        // The list panel passes the clicked list item to OnItemClick.
        robotsListPanel.SetOnItemSelectCallback(OnItemClick);
    }

    void Update()
    {
    }

    public override void Init()
    {
        // Resetting to Unknown makes any real robot differ from the current one, so the first
        // selection after Init always requests its parts.
        currentRobotElement = EElementType.Unknown;
        currentRobotType = ERobotType.Unknown;
        isCurrentRobotCanConstract = false;
        SetEnableBuildBtn(isCurrentRobotCanConstract);
        robotsListPanel.Init();
        robotConstractionView.Clear();
        ClearPartsPanel();
    }

    public void OnBuildBtnClick()
    {
        if (!isCurrentRobotCanConstract) return;
        WaitingScreenManager.ShowGlobal();
        // The waiting screen stays up until a later callback hides it.
        GameSparksManager.Instance.CreateRobot(currentRobotElement, currentRobotType, OnCreateRobot);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    private void OnCreateRobot(CreateRobotResponse response)
    {
        if (response.IsSuccess)
        {
            // On success, three things start: the local robot data refresh, a robots list request
            // whose callback hides the waiting screen and shows the success popup, and a parts
            // reload for the new robot so the counts and the build button update.
            GameData.Instance.UpdateRobotsData();
            GameData.Instance.GetRobotsList(OnGetRobotsList);
            UpdatePartItems(response.RobotElement, response.RobotType);
        }
        else
        {
            WaitingScreenManager.HideGlobal();
            ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("screen.robotconstraction.constract.fail.message"));
        }
    }

    private void OnGetRobotsList(List<Robot> robotsList)
    {
        WaitingScreenManager.HideGlobal();
        ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("screen.robotconstraction.constract.success.message"));
    }

    private void SetEnableBuildBtn(bool value)
    {
        buildButton.interactable = value;
        if (value)
        {
            buildBtnImageForDisabled.color = Color.white;
        }
        else
        {
            buildBtnImageForDisabled.color = buildBtnDisabledColor;
        }
    }

    private void OnItemClick(RobotConstractionListItem item)
    {
        // Clicking the robot already shown sends no request; only the click sound plays.
        if (item.ElementType != currentRobotElement || item.RobotType != currentRobotType)
        {
            UpdatePartItems(item.ElementType, item.RobotType);
        }
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    private void UpdatePartItems(EElementType elementType, ERobotType robotType)
    {
        WaitingScreenManager.ShowGlobal();
        GameSparksManager.Instance.GetNeedPartsForRobot(elementType, robotType, OnGetNeedPartsForRobot);
        return;
    }

    private void OnGetNeedPartsForRobot(GetNeedPartsForRobotResponse response)
    {
        // On error, the previous robot, slots and button state stay as they were; only the waiting
        // screen is hidden.
        if (response.HasErrors)
        {
            WaitingScreenManager.HideGlobal();
            return;
        }

        robotConstractionView.UpdateByData(response.RobotElement, response.RobotType);
        currentRobotElement = response.RobotElement;
        currentRobotType = response.RobotType;
        isCurrentRobotCanConstract = response.IsCanConstruction;
        SetEnableBuildBtn(isCurrentRobotCanConstract);
        int existParts = 0;
        int i = 0;
        // Slots are reused by index and created only when the reply has more parts than there are
        // slots. For example, with 3 slots and 5 parts, slots 0–2 are reused and slots 3 and 4 are
        // created.
        foreach (KeyValuePair<string, bool> pair in response.Parts)
        {
            if (i < partItemsList.Count)
            {
                partItemsList[i].gameObject.SetActive(true);
            }
            else
            {
                // Odd indices become right-hand slots, so slots alternate left, right, left.
                // Reused slots keep the side set when they were created.
                bool isRight = i % 2 == 0 ? false : true;
                RobotConstructionPartItem partItem = AddPartItem();
                partItem.Init(isRight);
            }
            // AddPartItem has already appended the new slot, so index i is valid in both branches.
            partItemsList[i].UpdateByData(pair.Key, pair.Value);
            if (pair.Value) existParts++;
            i++;
        }
        // Surplus slots left from a robot with more parts are hidden, not destroyed. For example,
        // with 6 slots and 4 parts, slots 4 and 5 are hidden.
        if (response.Parts.Count < partItemsList.Count)
        {
            for (int j = response.Parts.Count; j < partItemsList.Count; j++)
            {
                partItemsList[j].gameObject.SetActive(false);
            }
        }
        partsFoundText.text = string.Format("{0}: {1}/{2}", 
                                            LocalizationManager.GetLocalizedString("screen.robotconstraction.partsfound.label"),
                                            existParts, response.Parts.Count);
        WaitingScreenManager.HideGlobal();
    }

    private RobotConstructionPartItem AddPartItem()
    {
        // Scale is reset to one so the new slot matches the layout regardless of the prefab's
        // scale.
        RobotConstructionPartItem listItem = Instantiate(partItemPrefab, partItemsRoot.transform, false).GetComponent<RobotConstructionPartItem>();
        listItem.gameObject.transform.SetParent(partItemsRoot.transform);
        listItem.gameObject.transform.localScale = Vector3.one;
        partItemsList.Add(listItem);

        return listItem;
    }

    private void ClearPartsPanel()
    {
        // Slots are only hidden so that later replies can reuse them.
        foreach (RobotConstructionPartItem item in partItemsList)
        {
            item.gameObject.SetActive(false);
        }
    }
}
