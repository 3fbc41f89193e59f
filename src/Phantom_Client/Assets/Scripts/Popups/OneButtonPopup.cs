/*
 * A single-button message popup that reports true when its button is pressed and destroys its own
 * GameObject whenever it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

// ポップアップ上にボタンが１つのみ表示
public class OneButtonPopup : IngamePopup
{
    [SerializeField]
    private Button button;

    // ボタンテキスト初期化
    public void InitButtons(string btnTitle)
    {
        button.GetComponentInChildren<Text>().text = btnTitle;
    }

    // ボタンが押された時の処理
    public void OnBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        Hide();
        if (onClosePopupAction != null)
        {
            onClosePopupAction(true);
        }
    }

    public override void Hide()
    {
        base.Hide();
        // Because the destroy is in Hide, any call to Hide removes the popup for good, not only a
        // button press.
        Destroy(gameObject);
    }
}
