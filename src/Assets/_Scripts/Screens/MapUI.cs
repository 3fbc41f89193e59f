/*
 * Builds the map screen from persistent panels plus a currency panel and a bottom panel, which are
 * instantiated once and then reused. Each Show rebuilds the panel list, looks up buttons by screen
 * type across the panels, and rebinds their click handlers. Those handlers open screens through
 * ScreensManager and play a click sound. SetIsHomeBaseStyle and SetIsPartyModeStyle toggle buttons
 * found during Show, so Show must have run before either is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapUI : IngameScreen 
{
    [Header("Resource panel settings:")]
    [Tooltip("Recource panel container. Where resource panel will be placed.")][SerializeField]
    private RectTransform resourcePanelContainer;
    [SerializeField]
    private CurrencyPanel resourcePanelPrefab;
    [Space(5)]
    [Header("Bottom panel settings:")]
    [SerializeField]
    private Transform bottomPanelContainer;
    [SerializeField]
    private MapPanel bottomPanelPrefab;
    [Space(5)]
    [SerializeField]
    private List<MapPanel> persistentPanels;

    [SerializeField]
    private Animator profileHomeBaseAnimator;
    
    /// <summary>
    /// Rebuilt on each Show; its order decides which panel's button FindButton returns.
    /// </summary>
    private List<MapPanel> panels = new List<MapPanel>();

    private CurrencyPanel currencyPanel;
    private MapPanel bottomPanel;

    private Button profileBtn;
    private Button baseBtn;
    private Button friendProfileBtn;
    private Button shopBtn;
    private Button exitPartyBtn;
    private Button chatBtn;

    private bool isBase;

    
    /// <summary>
    /// Searches panels in list order, so persistent panels win over the currency and bottom panels
    /// when they share a tag.
    /// </summary>
    private Button FindButton(EScreenType tag)
    {
        foreach (var panel in panels)
        {
            var button = panel.GetButton(tag);
            if (button != null)
            {
                return button;
            }
        }

        return null;
    }

    /// <summary>
    /// True lifts the panel with its own sort order and moves its left edge to 222; false puts the
    /// edge back at 0.
    /// </summary>
    public void ResourcesPanelUp(bool value)
    {
        // The container needs a Canvas component; without one this is null and the next line
        // throws.
        Canvas canvas = resourcePanelContainer.GetComponent<Canvas>();
        canvas.overrideSorting = value;
        
        if (value)
        {
            // offsetMin is a struct property, so it is copied, changed and then assigned back.
            Vector2 offsetMin = resourcePanelContainer.offsetMin;
            offsetMin.x = 222;
            resourcePanelContainer.offsetMin = offsetMin;
        }
        else
        {
            Vector2 offsetMin = resourcePanelContainer.offsetMin;
            offsetMin.x = 0;
            resourcePanelContainer.offsetMin = offsetMin;
        }
    }

    public void ShowProfile()
    {
        ScreensManager.ShowScreen(EScreenType.ProfileScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }
    
    /// <summary>
    /// Opens the same ProfileScreen as ShowProfile.
    /// </summary>
    public void ShowHomeBaseProfile()
    {
        ScreensManager.ShowScreen(EScreenType.ProfileScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnFriendProfileBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.FriendProfileScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnShopBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.MarketShopScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnExitPartyBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnChatBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.ChatScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnMainMenuBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.MainMenuScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    /// <summary>
    /// The quests, action log and artifact gallery buttons all open the coming-soon screen.
    /// </summary>
    public void OnQuestsBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.ComingSoonScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnActionLogBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.ComingSoonScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnArtifactGalleryBtnClick()
    {
	    ScreensManager.ShowScreen(EScreenType.ComingSoonScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }


    /// <summary>
    /// The profile and base buttons are shown one at a time, and the animator gets the same flag
    /// under "isBase".
    /// </summary>
    public void SetIsHomeBaseStyle(bool isBase)
    {
        this.isBase = isBase;
        profileBtn.gameObject.SetActive(!this.isBase);
        baseBtn.gameObject.SetActive(this.isBase);
        profileHomeBaseAnimator.SetBool("isBase", isBase);
    }
    
    public void SetIsPartyModeStyle(bool isParty)
    {
        friendProfileBtn.gameObject.SetActive(isParty);
        exitPartyBtn.gameObject.SetActive(isParty);
    }

    public void UpdateByPlayerData(Talnotor.Responses.PlayerDataResponse playerData)
    {
        if (playerData == null)
        {
            return;
        }
    }
    

    public override void Show()
    {
        base.Show();
        // A fresh list stops panels from being added again on every Show.
        panels = new List<MapPanel>();
        panels.AddRange(persistentPanels);

        // Unity's null check also catches a destroyed instance, which is then recreated.
        if (currencyPanel == null)
        {
            currencyPanel = Instantiate(resourcePanelPrefab, resourcePanelContainer);
            // The panel is shown only when it is created; that is when CurrencyPanel creates its
            // items and subscribes to balance changes.
            currencyPanel.Show();
        }
        
        panels.Add(currencyPanel);

        if (bottomPanel == null)
        {
            bottomPanel = Instantiate(bottomPanelPrefab, bottomPanelContainer);
            bottomPanel.Show();
        }
        panels.Add(bottomPanel);

        // Each of these lookups, and the ones below, must find a button in some panel, because the
        // result is used without a null check.
        profileBtn = FindButton(EScreenType.ProfileScreen);
        baseBtn = FindButton(EScreenType.HomeBaseScreen);
        friendProfileBtn = FindButton(EScreenType.FriendProfileScreen);
        shopBtn = FindButton(EScreenType.MarketShopScreen);
        exitPartyBtn = FindButton(EScreenType.LeaveSquadScren);
        chatBtn = FindButton(EScreenType.ChatScreen);
       
        // RemoveAllListeners clears only listeners added from code, so repeated Show calls keep a
        // single handler; listeners set in the inspector remain.
        profileBtn.onClick.RemoveAllListeners();
        profileBtn.onClick.AddListener(ShowProfile);
        
        baseBtn.onClick.RemoveAllListeners();
        baseBtn.onClick.AddListener(ShowHomeBaseProfile);

        friendProfileBtn.onClick.RemoveAllListeners();
        friendProfileBtn.onClick.AddListener(OnFriendProfileBtnClick);

        shopBtn.onClick.RemoveAllListeners();
        shopBtn.onClick.AddListener(OnShopBtnClick);

        exitPartyBtn.onClick.RemoveAllListeners();
        exitPartyBtn.onClick.AddListener(OnExitPartyBtnClick);

        chatBtn.onClick.RemoveAllListeners();
        chatBtn.onClick.AddListener(OnChatBtnClick);

        Button mainMenu = FindButton(EScreenType.MainMenuScreen);
        mainMenu.onClick.RemoveAllListeners();
        mainMenu.onClick.AddListener(OnMainMenuBtnClick);

        Button quests = FindButton(EScreenType.QuestsScreen);
        quests.onClick.RemoveAllListeners();
        quests.onClick.AddListener(OnQuestsBtnClick);

        Button actionLog = FindButton(EScreenType.ActionLogScreen);
        actionLog.onClick.RemoveAllListeners();
        actionLog.onClick.AddListener(OnActionLogBtnClick);

        Button artifactGallery = FindButton(EScreenType.ArtifactGalleryScreen);
        artifactGallery.onClick.RemoveAllListeners();
        artifactGallery.onClick.AddListener(OnArtifactGalleryBtnClick);
    }
}
