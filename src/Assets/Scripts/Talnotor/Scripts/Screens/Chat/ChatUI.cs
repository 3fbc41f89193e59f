using Talnotor.DataTemplates;

public class ChatUI : IngameScreen
{
    public void ShowPrivateChat(BasePlayerProfile player, bool switchTo)
    {
    }
}
