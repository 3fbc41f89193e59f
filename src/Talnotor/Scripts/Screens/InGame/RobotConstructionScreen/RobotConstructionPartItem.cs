/*
 * Shows one part slot on the construction screen. The screen calls Init once to mirror the frame
 * for right-hand slots, then calls UpdateByData to show whether the player owns the part. A click
 * plays a sound and opens a popup whose text keys are built from the part id: the name and
 * description when the part is owned, or an offer to visit the shop when it is missing. Choosing
 * the shop option opens the market shop screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RobotConstructionPartItem : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Image frameImage;
    [SerializeField]
    private Image blurImage;
    [SerializeField]
    private GameObject frameRoot;
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Color notExistColor;
    [SerializeField]
    private ItemsSettings itemsSettings;
    private bool isExist = false;
    private string partId = string.Empty;

    void Start()
    {
        
    }

    void Update()
    {
    }

    public void Init(bool isRight)
    {
        if (isRight)
        {
            // Turns the frame 180 degrees around Y to mirror it. Left-hand slots keep their prefab
            // rotation, and nothing turns a mirrored frame back.
            Quaternion rot = frameRoot.transform.localRotation;
            rot.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
            frameRoot.transform.localRotation = rot;
        }
    }

    public void UpdateByData(string partId, bool isExist)
    {
        this.isExist = isExist;
        this.partId = partId;
        // Only the frame's alpha changes, 1 when owned and 0.5 when missing; its RGB stays as it
        // was.
        Color color = frameImage.color;
        if (isExist)
        {
            blurImage.gameObject.SetActive(true);
            color.a = 1.0f;
            iconImage.color = Color.white;
        }
        else
        {
            blurImage.gameObject.SetActive(false);
            color.a = 0.5f;
            iconImage.color = notExistColor;
        }
        frameImage.color = color;
        // The icon comes from the part id in both states; only its tint differs, white or
        // notExistColor.
        iconImage.sprite = itemsSettings.GetRoboPartIcon(partId);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        if (isExist)
        {
            // Keys use the lowercased part id, so an id "ABC" reads robopart.abc.name and
            // robopart.abc.description.
            ScreensManager.ShowOneButtonPopup(LocalizationManager.GetLocalizedString(string.Format("robopart.{0}.name", partId.ToLower())), 
                                              LocalizationManager.GetLocalizedString(string.Format("robopart.{0}.description", partId.ToLower())));
        }
        else
        {
            ScreensManager.ShowTwoButtonsPopup(LocalizationManager.GetLocalizedString(string.Format("robopart.{0}.name", partId.ToLower())), 
                                               LocalizationManager.GetLocalizedString("screen.robotconstraction.partpopup.gotoshop"),
                                               new PopupCloseAction(OnConfirmBuyPart), 
                                               ScreensManager.EPopupLayer.UI,
                                               "screen.all.button.shop", "screen.all.button.cancel");
        }
    }

    /// <summary>
    /// Opens the shop only when the popup reports true; any other close does nothing.
    /// </summary>
    private void OnConfirmBuyPart(bool value)
    {
        if (value)
        {
            ScreensManager.ShowScreen(EScreenType.MarketShopScreen, true);
        }
    }
}
