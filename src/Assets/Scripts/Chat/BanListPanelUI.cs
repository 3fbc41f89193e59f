/*
 * Lists muted players with the search-results display inherited from SearchPlayersPanelUI.
 * InitChat loads the mute list, and each row's undo event unmutes that player. Both the load and
 * the removal pass their result to OnSearchResponse, which redraws the list.
 */
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Chat;

public class BanListPanelUI : SearchPlayersPanelUI 
{
    #region Fields

    public override string ChatTitle { get { return LocalizationManager.GetLocalizedString("screen.chat.type.ban.mutetab.title"); } }

    #endregion Fields

    #region Methods

	/// <summary>
	/// Left empty, so the base Init does not run; loading happens in InitChat instead.
	/// </summary>
	public override void Init()
	{
	}

    protected override void InitChat()
    {
		FriendsManager.GetMuteList(OnSearchResponse);
    }

    private void OnUnban(BasePlayerProfile p)
    {
        FriendsManager.RemoveFromMuteList(p.Id, OnSearchResponse);
    }

    protected override ChatMessageUI AddMessage(ChatMessage newMessage)
    {
        BlacklistChatMessageUI message = base.AddMessage(newMessage) as BlacklistChatMessageUI;
        if (message != null)
        {
            // Removing before adding keeps a row that passes through here again from calling
            // OnUnban twice.
            message.onUndo -= OnUnban;
            message.onUndo += OnUnban;
        }
        return message;
    }

    #endregion Methods
}
