/*
 * Lets the player rename a robot. Init fills the field with the current name. OK trims the input
 * and closes without a request when the name is empty or unchanged; otherwise it sends the rename
 * to the server behind a global waiting screen. The local robot object is renamed only after a
 * response without errors.
 */
using Talnotor.DataTemplates;
using Talnotor.Responses;
using UnityEngine;
using UnityEngine.UI;

// ロボット名を変更するポップアップ
public class RobotNameEditPopup : IngamePopup
{
    // ロボット名InputFieldの参照
    [SerializeField]
    private InputField nameInputField;

    // ロボットデータ
    private Robot robotData;

    // 新しい名前
    private string newName = string.Empty;

    private void Start()
    {
    }

    private void Update()
    {
        
    }

    // ロボットデータをもって初期化
    public void Init(Robot robotData)
    {
        this.robotData = robotData;
        nameInputField.text = robotData.Name;
    }

    // OKボタンが押された時、ロボット名を変更する
    public void OnOkBtnClick()
    {
        newName = nameInputField.text.Trim();
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        // Empty or whitespace-only input, and the unchanged name, both just hide the popup without
        // calling onClosePopupAction.
        if (string.IsNullOrEmpty(newName) || newName.Equals(robotData.Name))
        {
            Hide();
            return;
        }
        // The waiting screen is hidden at the start of the response handler, whatever the outcome.
        WaitingScreenManager.ShowGlobal();
        GameSparksManager.Instance.ChangeRobotName(robotData.Id, newName, OnChangeNameResponse);
    }

    // 名前変更のコールバック
    private void OnChangeNameResponse(SimpleResponse response)
    {
        WaitingScreenManager.HideGlobal();
        if (response.HasErrors)
        {
            Hide();
            // The popup is hidden before the error is shown, so retrying means opening it again.
            ScreensManager.ShowOneButtonPopup("Change robot name",response.ToString());
        }
        else
        {
            // newName holds the trimmed text captured when OK was pressed, not whatever the field
            // holds now.
            robotData.Name = newName;
            Hide();
            if (onClosePopupAction != null)
            {
                onClosePopupAction(true);
            }
        }
    }
}
