/*
 * Groups a mute-list panel and a block-list panel under one chat panel with a tab for each. Init
 * initialises both sub-panels, binds each to a new tab and selects the mute tab. Show then shows
 * the sub-panel of whichever tab is selected, so the tab control decides which list is visible.
 */
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Chat;

public class BanBlackListPanelUI : IngameChatUI
{
    #region Fields

    public override EPanelType Type { get { return EPanelType.BanBlackListPanel; } }
    public override string ChatTitle { get { return LocalizationManager.GetLocalizedString("screen.chat.type.ban.title"); } }

	[UnityEngine.SerializeField] private BanListPanelUI mutePanel;
	[UnityEngine.SerializeField] private BlackListPanelUI lockPanel;

	[UnityEngine.SerializeField] private TabControls tabsPanel;

    #endregion Fields

    #region Methods
    
    public override void Init()
    {
        mutePanel.Init();
        lockPanel.Init();

		// The first tab added is kept so it can be switched to as the default.
		Tab defTab = AddTab(mutePanel);
		AddTab(lockPanel);
		
		tabsPanel.SwitchTo(defTab);
    }

	public override void Show()
	{
		base.Show();

		if (tabsPanel.Selected is ChatTabUI)
		{
			(tabsPanel.Selected as ChatTabUI).ControlledPanel.Show();
		}
	}

    /// <summary>
    /// Returns null when the tab control creates something other than a ChatTabUI; the panel is
    /// then left unbound.
    /// </summary>
    protected Tab AddTab(IngameChatUI tabPanel)
    {
        ChatTabUI chatTs = tabsPanel.AddTab() as ChatTabUI;
        if (chatTs != null)
        {
            chatTs.Set(tabPanel);
        }

		return chatTs;
    }

    #endregion Methods
}
