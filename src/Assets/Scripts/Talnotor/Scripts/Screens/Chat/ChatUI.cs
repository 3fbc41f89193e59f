/*
 * Builds the chat screen once. For each configured panel type it shows the panel, adds a tab,
 * moves the panel under the container and links the two, then opens the first tab. ShowPrivateChat
 * finds the private chat tab and opens a dialogue in it.
 */
using System.Collections.Generic;
using Talnotor.DataTemplates;
using UnityEngine;

// The chat screen: the chat panels (ScreensManager's panels) as tabs, the first one shown.
public class ChatUI : IngameScreen
{
    [SerializeField]
    protected TabControls tabControls;
    [SerializeField]
    protected RectTransform panelsContainer;
    [SerializeField]
    protected List<EPanelType> panelTypes = new List<EPanelType>();

    protected List<ChatTabUI> tabs = new List<ChatTabUI>();

    public override void Init()
    {
        // Tabs already built mean Init has run; if no panel produced a tab, a later call tries
        // again.
        if (tabs.Count > 0)
        {
            return;
        }

        foreach (var type in panelTypes)
        {
            var panel = ScreensManager.ShowPanel(type) as IngameChatUI;
            // A panel that is not an IngameChatUI gets no tab and stays where ShowPanel put it.
            var tab = panel != null ? tabControls.AddTab() as ChatTabUI : null;
            if (tab != null)
            {
                // Passing false keeps the panel's local layout instead of its world position.
                panel.transform.SetParent(panelsContainer, false);
                tab.name = type.ToString();
                tab.Set(panel);
                tabs.Add(tab);
            }
        }

        if (tabs.Count > 0)
        {
            tabControls.SwitchTo(tabs[0]);
        }
    }

    public void ShowPrivateChat(BasePlayerProfile player, bool switchTo)
    {
        // Without a private chat tab the call does nothing.
        var tab = tabs.Find(x => x.ControlledPanel.Type == EPanelType.PrivateChatPanel);
        if (tab != null)
        {
            if (switchTo)
            {
                tabControls.SwitchTo(tab);
            }
            (tab.ControlledPanel as PrivateDialoguePanelUI).OpenChatWith(player, switchTo);
        }
    }
}
