/*
 * Builds the duel screens: mode choice, team choice, combat preparation, matchmaking and inviting
 * friends. Both team screens share one setup through their CommonCombatScreen. Buttons and markers
 * get a Text child named "label" so they can be read and clicked.
 */
using System.Collections.Generic;
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Talnotor.Play
{
    // Duels: mode, team, friends to invite, matchmaking and the combat preparation over the real-time session.
    public static partial class Scenes
    {
        static partial void DuelScreens()
        {
            Screen<DuelScreen>(EScreenType.DuelScreen, d =>
            {
                DuelHeader(d, "header");
                DuelCaption(d, "battleOnlineBtn", "Online");
                DuelCaption(d, "battleWithFriendsBtn", "With friends");
            });
            // The team choice and preparation screens hold the same CommonCombatScreen setup, done
            // by DuelTeam.
            Screen<ChoosingTeamScreen>(EScreenType.ChoosingTeamScreen, c => DuelTeam((CommonCombatScreen)Inspector.Get(c, "commonCombatScreen")));
            Screen<CombatPreparationScreen>(EScreenType.CombatPreparationScreen, c => DuelTeam((CommonCombatScreen)Inspector.Get(c, "commonCombatScreen")));
            Screen<MatchmakingUI>(EScreenType.MatchmakingScreen, m =>
            {
                DuelHeader(m, "header");
                Inspector.Set(m, "settings", Settings());
                MatchmakingItem item = (MatchmakingItem)Inspector.Get(m, "participantPrefab");
                // The waiting image goes under its container before the container gets its
                // "waiting..." label.
                Under(item, "waitContainer", "waitImage");
                DuelCaption(item, "waitContainer", "waiting...");
                DuelCaption(item, "readyMarker", "ready");
                var places = (List<Transform>)Inspector.Get(m, "participantContainers");
                // Four participant places, player1..player4, found or made under "container".
                for (int i = 1; i <= 4; i++)
                    places.Add(Child<RectTransform>(m, "container", "player" + i));
            });
            Screen<ChooseDuellingFriendScreen>(EScreenType.ChooseDuellingFriendScreen, f =>
            {
                DuelHeader(f, "header");
                DuelCaption(f, "inviteButton", "Invite");
                var toggles = (List<Toggle>)Inspector.Get(f, "toggles");
                // Three toggles, invited1..invited3, for the friends to invite.
                for (int i = 1; i <= 3; i++)
                    toggles.Add(Engine.Build<Toggle>("invited" + i, f.transform));
                var plate = (PlayerPlateInviteBattleWithFriendsUI)Inspector.Get(f, "inviteItemPrefab");
                DuelCaption(plate, "inviteAllyBtn", "Invite as ally");
                DuelCaption(plate, "inviteEnemyBtn", "Invite");
                DuelCaption(plate, "cancelInviteBtn", "Cancel");
                var list = (BattleFriendsListPanelUI)Inspector.Get(f, "inviteListUIPrefab");
                // The invite plate becomes the list's item prefab, and the list's scroll gets a
                // fresh content transform.
                list.SetItemPrefab(plate);
                ScrollRect sr = (ScrollRect)Inspector.Get(list, "sr");
                sr.content = Engine.Build<RectTransform>("content", sr.transform);
            });
        }

        // CommonCombatScreen: the robots list, four slots a side, the fight and back buttons.
        static void DuelTeam(CommonCombatScreen c)
        {
            Under(c, "fightButtonRoot", "FightButton", "disableFightBtnImage");
            DuelCaption(c, "FightButton", "Fight");
            Wire(c, "FightButton", "OnFightBtnClick");
            // The back button is built before DuelCaption, which looks it up by name.
            Wire(c, Engine.Build<Button>("backButton", c.transform), "OnBackBtnClick");
            DuelCaption(c, "backButton", "Back");
            Under(c, "allyTeamTitleRoot", "allyTeamTitleText");
            Under(c, "opponent2TeamTitleRoot", "opponent2TeamTitleText");
            // The robots list cell and the separate robotItem prefab both get elements and robot
            // settings. One robotItem is shared by all eight slots.
            DynamicRobotsListItem cell = (DynamicRobotsListItem)Inspector.Get(c.RobotsListPanel, "itemPrefab");
            Inspector.Set(cell, "elementsSettings", ElementsSettings());
            Inspector.Set(cell, "robotsSettings", BattleRobotData());
            RobotsListItem item = Engine.BuildPrefab<RobotsListItem>("robotItem", i =>
            {
                Inspector.Set(i, "elementsSettings", ElementsSettings());
                Inspector.Set(i, "robotsSettings", BattleRobotData());
            });
            foreach (string side in new[] { "enemy", "our" })
            {
                var slots = (List<CPRobotSlot>)Inspector.Get(c, side + "Slots");
                Transform root = Engine.Build<RectTransform>(side + "Slots", c.transform);
                // Slots are named side1..side4 while slotIndex runs 0..3, so "our1" has index 0.
                for (int i = 0; i < 4; i++)
                {
                    slots.Add(Engine.Build<CPRobotSlot>(side + (i + 1), root, s =>
                    {
                        Inspector.Set(s, "slotIndex", i);
                        Inspector.Set(s, "robotItemPrefab", item.gameObject);
                        Label(s, "slotRoot", "titleText", "empty slot");
                    }));
                }
            }
        }

        static void DuelHeader(Component root, string field)
        {
            var header = (ScreenHeaderPanel)Inspector.Get(root, field);
            // Every header's back button is labelled the same.
            DuelCaption(header, "backBtn", "Back");
        }

        // A button's label, or a marker's text: a Text under it.
        static void DuelCaption(Component root, string button, string text)
        {
            // Finds the named child under root and adds a Text named "label" under it.
            Engine.Build<Text>("label", Find(root, button), t => t.text = text);
        }
    }
}
