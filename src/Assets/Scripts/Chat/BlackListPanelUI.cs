/*
 * Lists blocked players with the search-results display inherited from SearchPlayersPanelUI.
 * InitChat fetches the block list, and a row's undo event removes that player from it. Both calls
 * pass their list to OnSearchResponse, which redraws the rows.
 */
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Chat;

public class BlackListPanelUI : SearchPlayersPanelUI 
{
    #region Fields

    public override string ChatTitle { get { return LocalizationManager.GetLocalizedString("screen.chat.type.ban.locktab.title"); } }

    #endregion Fields

    #region Methods

	/// <summary>
	/// Empty on purpose in effect: the base Init is skipped, and InitChat does the loading.
	/// </summary>
	public override void Init()
	{
	}

    protected override void InitChat()
    {
		FriendsManager.GetBlackList(OnSearchResponse);
    }

    private void OnWhitelist(BasePlayerProfile p)
    {
		FriendsManager.RemoveFromBlackList(p.Id, OnSearchResponse);
    }

    protected override ChatMessageUI AddMessage(ChatMessage newMessage)
    {
        BlacklistChatMessageUI message = base.AddMessage(newMessage) as BlacklistChatMessageUI;
        if (message != null)
        {
            // Unsubscribing first means OnWhitelist stays registered once, even if the same row is
            // returned again.
            message.onUndo -= OnWhitelist;
            message.onUndo += OnWhitelist;
        }
        return message;
    }

    #endregion Methods
}
