/*
 * Builds the chat UI. Row and spacer prefabs come first, because the panel setups after them take
 * them in. Then come the chat screen and one panel prefab per EPanelType, each added to
 * screens.PanelPrefabs, and last the squad screen. Buttons get their visible labels from a Text
 * child named "label". Inputs that send nothing are hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Talnotor.Play
{
    // The chat screen with its panels and item prefabs, and the squad screen.
    public static partial class Scenes
    {
        static partial void ChatScreens()
        {
            var dateSpacer = Engine.BuildPrefab<ChatMessageDateSpacer>("dateSpacer");
            var textSpacer = Engine.BuildPrefab<TextChatSpacer>("textSpacer");
            // The search row is the base layout. The friend and request rows add the same buttons,
            // then relabel their own buttons and hide invtBtn.
            var search = Engine.BuildPrefab<SearchMessageUI>("player", ChatSearchButtons);
            var friend = Engine.BuildPrefab<FriendChatMessageUI>("friend", f =>
            {
                ChatSearchButtons(f);
                ChatLabels(f, "remBtn", "Remove", "warBtn", "Battle");
                Find(f, "invtBtn").gameObject.SetActive(false);
            });
            var request = Engine.BuildPrefab<FriendshipChatMessageUI>("request", r =>
            {
                ChatSearchButtons(r);
                ChatLabels(r, "accBtn", "Accept", "rejBtn", "Decline");
                Find(r, "invtBtn").gameObject.SetActive(false);
            });
            // The blacklist row has only Undo, with name and text moved ahead of it.
            var listed = Engine.BuildPrefab<BlacklistChatMessageUI>("listed", b =>
            {
                ChatLabels(b, "undoBtn", "Undo");
                ChatMessageFirst(b);
            });

            Screen<ChatUI>(EScreenType.ChatScreen, c =>
            {
                // The five panel types the chat screen handles, in this order.
                Inspector.Set(c, "panelTypes", new List<EPanelType> { EPanelType.GlobalChatPanel, EPanelType.PrivateChatPanel,
                    EPanelType.PlayerListPanel, EPanelType.FriendListPanel, EPanelType.BanBlackListPanel });
                ChatTabs(c, "tabControls", "chatTab");
                // closeBtn is found under the screen by the screen's name, labelled Back and wired
                // to GoBack.
                Wire(c, ChatLabelled(Child<Button>(c, c.name, "closeBtn"), "Back"), "GoBack");
            });
            ChatPanelPrefab<GlobalChatPanelUI>(EPanelType.GlobalChatPanel, p => ChatSetup(p, "Send", dateSpacer));
            ChatPanelPrefab<PrivateDialoguePanelUI>(EPanelType.PrivateChatPanel, p =>
            {
                ChatSetup(p, "Send");
                ChatTabs(p, "tabControl", "dialogueTab");
                var chat = (PrivateChatUI)Inspector.Get(p, "chatPrefab");
                // The dialogue panel's own input sends. The chat prefab inside gets the date
                // spacer, but its input is hidden.
                ChatSetup(chat, null, dateSpacer);
                ((ChatInputUI)Inspector.Get(chat, "input")).gameObject.SetActive(false);
            });
            ChatPanelPrefab<SearchPlayersPanelUI>(EPanelType.PlayerListPanel, p => ChatSetup(p, "Find", null, search));
            ChatPanelPrefab<FriendListPanelUI>(EPanelType.FriendListPanel, p =>
            {
                ChatSetup(p, null, textSpacer, friend);
                Inspector.Set(p, "requestPrefab", request);
            });
            ChatPanelPrefab<BanBlackListPanelUI>(EPanelType.BanBlackListPanel, p =>
            {
                ((ChatInputUI)Inspector.Get(p, "input")).gameObject.SetActive(false);
                // The ban list sends nothing. Its mute and lock sub-panels each take the listed
                // row, with their inputs hidden too.
                ChatTabs(p, "tabsPanel", "listTab");
                foreach (string list in new[] { "mutePanel", "lockPanel" })
                {
                    var panel = Find(p, list).GetComponent<IngameChatUI>();
                    ChatSetup(panel, null, null, listed);
                    ((ChatInputUI)Inspector.Get(panel, "input")).gameObject.SetActive(false);
                }
            });

            Screen<CreateSquad>(EScreenType.CreateSquadScreen, s =>
            {
                // The squad item prefab is passed as a GameObject. The close button calls the
                // screen's Back, not GoBack.
                Inspector.Set(s, "ItemPrefab", Engine.BuildPrefab<SquadListItem>("squadItem", i => Child<Text>(i, "InviteBtn", "label")).gameObject);
                Wire(s, ChatLabelled(Child<Button>(s, s.name, "closeBtn"), "Back"), "Back");
            });
        }

        static T ChatPanelPrefab<T>(EPanelType type, System.Action<T> setup) where T : IngamePanel
        {
            // The prefab's object name is the enum name, e.g. "GlobalChatPanel". The same prefab
            // is also returned to the caller.
            T prefab = Engine.BuildPrefab<T>(type.ToString(), setup);
            screens.PanelPrefabs.Add(new PanelData { PanelType = type, PrefabObject = prefab.gameObject });
            return prefab;
        }

        // A chat panel: its input's send button (hidden where the panel sends nothing), spacer and item prefabs.
        static void ChatSetup(IngameChatUI panel, string send, ChatMessageSpacer spacer = null, ChatMessageUI item = null)
        {
            var input = (ChatInputUI)Inspector.Get(panel, "input");
            var field = (InputField)Inspector.Get(input, "input");
            // Every panel's field gets the same name, chatField, and a placeholder Text under it.
            field.name = "chatField";
            field.placeholder = Child<Text>(field, field.name, "placeholder");
            var sendBtn = (Button)Inspector.Get(input, "sendBtn");
            // A null send label hides the send button instead of labelling it.
            if (send != null)
                ChatLabelled(sendBtn, send);
            else
                sendBtn.gameObject.SetActive(false);
            // The spacer is appended, so each call adds one more entry to spacerPrefabs. The item
            // replaces itemPrefab.
            if (spacer != null)
                ((List<ChatMessageSpacer>)Inspector.Get(panel, "spacerPrefabs")).Add(spacer);
            if (item != null)
                Inspector.Set(panel, "itemPrefab", item);
        }

        static void ChatTabs(Component root, string field, string tabName)
        {
            var tabs = (TabControls)Inspector.Get(root, field);
            Inspector.Set(tabs, "tabPrefab", Engine.BuildPrefab<ChatTabUI>(tabName));
        }

        static void ChatSearchButtons(SearchMessageUI item)
        {
            // Six button and label pairs. The invite button is labelled "Add friend" here even
            // where a caller hides it afterwards.
            ChatLabels(item, "moreBtn", "More", "chatBtn", "Chat", "muteBtn", "Mute", "lockBtn", "Block", "invtBtn", "Add friend", "backBtn", "Back");
            ChatMessageFirst(item);
        }

        // A row shows the player's name and text before its buttons.
        static void ChatMessageFirst(ChatMessageUI item)
        {
            // Both are moved to first, message then name, so the final order is name, message,
            // then the buttons.
            Find(item, "messageText").SetAsFirstSibling();
            Find(item, "displayNameText").SetAsFirstSibling();
        }

        static void ChatLabels(Component root, params string[] buttonsAndLabels)
        {
            // The array alternates button name and label, so it must have an even length; i steps
            // by two.
            for (int i = 0; i < buttonsAndLabels.Length; i += 2)
                ChatLabelled(Find(root, buttonsAndLabels[i]).GetComponent<Button>(), buttonsAndLabels[i + 1]);
        }

        static Button ChatLabelled(Button button, string label)
        {
            Child<Text>(button, button.name, "label").text = label;
            // Returns the button so a caller can pass it straight to Wire.
            return button;
        }
    }
}
