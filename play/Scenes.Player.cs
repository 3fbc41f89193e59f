/*
 * Sets up the player-facing screens and popups: options, credits, tutorial, AR instructions,
 * avatar choice, own and friend profile, the two statistics popups, and achievements. Each setup
 * lambda labels texts with PlayerText, places value texts under captions with PlayerCaption, and
 * wires buttons, sliders and toggles to handlers named by string. Settings assets needed here
 * (element icons, achievement icons, specialization textures) are built inline with PlayerSprite.
 * Unlike the robot factories, these are not shared through RobotAsset, so each setup makes its
 * own. The chat statistics popup reuses the plain popup's setup and then adds its own buttons.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Talnotor.Configs;
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Talnotor.Play
{
    // Player screens: options, credits, tutorial, AR instructions, avatar choice, own and friend profile, statistics popups, achievements.
    public static partial class Scenes
    {
        static partial void PlayerScreens()
        {
            // The options screen wires each of its four sliders' onValueChanged to the handler
            // named next to it.
            Screen<OptionsScreen>(EScreenType.OptionsScreen, o =>
            {
                PlayerText(o, null, "title", "Options");
                Ui.Wire(((Slider)Inspector.Get(o, "sfx")).onValueChanged, o, "OnSFXVolumeChange");
                Ui.Wire(((Slider)Inspector.Get(o, "music")).onValueChanged, o, "OnMusicVolumeChange");
                Ui.Wire(((Slider)Inspector.Get(o, "notification")).onValueChanged, o, "OnNotificationChange");
                Ui.Wire(((Slider)Inspector.Get(o, "navigator")).onValueChanged, o, "OnNavigatorChaged");
                var group = (ToggleGroup)Inspector.Get(o, "langToggleGroup");
                // One language toggle per locale, found by name under langToggleGroup. Each joins
                // the group before its state is set, and only "en" starts on. Each is appended to
                // the screen's langs list in this order.
                foreach (string locale in new[] { "en", "ru" })
                {
                    Toggle lang = Child<Toggle>(o, "langToggleGroup", locale);
                    lang.group = group;
                    lang.isOn = locale == "en";
                    ((List<Toggle>)Inspector.Get(o, "langs")).Add(lang);
                }
                ScreenButton(o, null, "changeBaseButton", "Move home base", "OnChangeHomeBaseLocationBtnClick");
                ScreenButton(o, null, "creditsButton", "Credits", "OnCreditsBtnClick");
                ScreenButton(o, null, "resetButton", "Reset progress", "OnResetProgressBtnClick");
                ScreenButton(o, null, "backButton", "Back", "GoBack");
                // Arguments after the screen come in pairs: an element name, then the localization
                // key used for it.
                Localized(o, "title", "screen.settings.title", "changeBaseButton", "screen.settings.button.changebase",
                    "creditsButton", "screen.settings.button.credits", "resetButton", "screen.settings.button.reset", "backButton", "screen.settings.button.back");
            });
            Screen<CreditsScreen>(EScreenType.CreditsScreen, c =>
            {
                // The credits text is taken from under the "scroll" child rather than built new,
                // because a parent is passed.
                PlayerText(c, "scroll", "credits", "Talnotor / Credits");
                ScreenButton(c, null, "backButton", "Back", "GoBack");
            });
            Screen<TutorialScreen>(EScreenType.TutorialScreen, t =>
            {
                PlayerText(t, null, "title", "Tutorial");
                ScreenButton(t, null, "backButton", "Back", "GoBack");
            });
            Screen<ARInstructionsScreen>(EScreenType.ARInstructionsScreen, a =>
            {
                PlayerText(a, null, "title", "AR instructions");
                var toggle = (Toggle)Inspector.Get(a, "showAgainToggle");
                // The toggle's label is found under the toggle object. The toggle's value changes
                // go to OnShowAgainStateChange.
                PlayerText(a, "showAgainToggle", "label", "Don't show again");
                Ui.Wire(toggle.onValueChanged, a, "OnShowAgainStateChange");
                ScreenButton(a, null, "backButton", "Back", "GoBack");
            });
            Screen<ChooseAvatarScreen>(EScreenType.ChooseAvatarScreen, c =>
            {
                PlayerText(c, null, "title", "Choose an avatar");
                // The avatar scroller runs horizontally and gets a ScrollRect on the same object,
                // with a 1000 by 400 viewport.
                var scroller = (EnhancedScroller)Inspector.Get(c, "scroller");
                scroller.scrollDirection = EnhancedScroller.ScrollDirectionEnum.Horizontal;
                scroller.gameObject.AddComponent<ScrollRect>();
                ((RectTransform)scroller.transform).sizeDelta = new Vector2(1000f, 400f);
                // The avatar cell prefab is 365 square. It records 365 as its normal size and 409
                // as its selected size, 44 larger on each side.
                var item = (AvatarItem)Inspector.Get(c, "prefab");
                ((RectTransform)item.transform).sizeDelta = new Vector2(365f, 365f);
                Inspector.Set(item, "normalSize", new Vector2(365f, 365f));
                Inspector.Set(item, "selectedSize", new Vector2(409f, 409f));
                Ui.Wire(((Toggle)Inspector.Get(item, "toggle")).onValueChanged, item, "OnSelectAvatar");
                PlayerText(item, "toggle", "label", "Avatar");
                ScreenButton(c, null, "okButton", "OK", "OnOkButtonClick");
                // The back button here is found under the "backBtn" child instead of the screen
                // root.
                ScreenButton(c, "backBtn", "backButton", "Back", "GoBack");
            });
            Screen<ProfileScreen>(EScreenType.ProfileScreen, p =>
            {
                var specialization = (PlayerSpecializationView)Inspector.Get(p, "playerSpecializationView");
                // This ElementsSettings is local to the profile's specialization view. It is a
                // separate instance from the cached one made in ElementsSettings(), and its icons
                // are named after each element.
                var elements = ScriptableObject.CreateInstance<ElementsSettings>();
                foreach (EElementType element in System.Enum.GetValues(typeof(EElementType)))
                    elements.elements.Add(new ElementConfig { element = element, icon = PlayerSprite(element.ToString()) });
                Inspector.Set(specialization, "elementsSettings", elements);
                ((List<EPlayerSpecializationType>)Inspector.Get(specialization, "auxiliarySpecTypes")).AddRange((EPlayerSpecializationType[])System.Enum.GetValues(typeof(EPlayerSpecializationType)));
                foreach (EPlayerSpecializationType type in System.Enum.GetValues(typeof(EPlayerSpecializationType)))
                    ((List<Sprite>)Inspector.Get(specialization, "auxiliarySpecTextures")).Add(PlayerSprite(type.ToString()));
                Under(p, "headerText", "iconHome", "iconProfile");
                // Won and lost value texts are reparented under captions named
                // "wonValueTextCaption" and "lostValueTextCaption".
                PlayerCaption(p, "wonValueText", "Won");
                PlayerCaption(p, "lostValueText", "Lost");
                ScreenButton(p, null, "robotsButton", "Robots", "OnRobotsLibraryBtnClick");
                ScreenButton(p, null, "inventoryButton", "Inventory", "OnInventoryBtnClick");
                ScreenButton(p, null, "shopButton", "Shop", "OnShopBtnClick");
                ScreenButton(p, null, "duelButton", "Duel", "OnDuelBtnClick");
                ScreenButton(p, null, "achievementsButton", "Achievements", "OnAchievementsBtnClick");
                ScreenButton(p, null, "customizeButton", "Customize", "OnPlayerCustomizationBtnClick");
                ScreenButton(p, null, "partyButton", "Party", "OnPartyModeBtnClick");
                // These two buttons sit under their own root children, so the screen can
                // presumably show or hide each root separately.
                ScreenButton(p, "leaveTakeRobotsBtnRoot", "leaveTakeButton", "Leave/take robots", "OnLeaveTakeRobotsBtnClick");
                ScreenButton(p, "regenerateBtnRoot", "regenerateButton", "Regenerate", "OnRegenerateBtnClick");
                ScreenButton(p, null, "backButton", "Back", "GoBack");
            });
            Screen<FriendProfileScreen>(EScreenType.FriendProfileScreen, f =>
            {
                PlayerText(f, null, "title", "Friend");
                ((Text)Inspector.Get(f, "playerNameText")).text = "Player";
                ((Text)Inspector.Get(f, "playerStageText")).text = "Stage 1";
                // PlayerCaption returns the value text, not the caption, so the assignment sets
                // the shown number to "0".
                PlayerCaption(f, "wonValueText", "Won").text = "0";
                PlayerCaption(f, "lostValueText", "Lost").text = "0";
                ScreenButton(f, null, "chatButton", "Chat", "OnChatBtnClick");
                ScreenButton(f, null, "achievementsButton", "Achievements", "OnAchievementsBtnClick");
                ScreenButton(f, null, "backButton", "Back", "GoBack");
            });
            // The chat variant is passed to PlayerStatistics too, so PlayerStatisticsChatPopup is
            // a PlayerStatisticsPopup and gets the same six rows and OK button before its extra
            // buttons.
            Popup<PlayerStatisticsPopup>(EPopupType.PlayerStatisticsPopup, p => PlayerStatistics(p));
            Popup<PlayerStatisticsChatPopup>(EPopupType.PlayerStatisticsChatPopup, p =>
            {
                PlayerStatistics(p);
                ScreenButton(p, null, "chatButton", "Chat", "OnChatBtnClick");
                // The button member is banButton, but its visible label is "Mute".
                ScreenButton(p, null, "banButton", "Mute", "OnBanBtnClick");
                ScreenButton(p, null, "blacklistButton", "Blacklist", "OnBlacklistBtnClick");
            });
            Screen<AchievementsScreen>(EScreenType.AchievementsScreen, a =>
            {
                PlayerText(a, null, "title", "Achievements");
                // A fresh achievements asset with one entry per EAchievementsId, each icon named
                // after its id. The item prefab built on the next lines holds this asset, and
                // itemPrefab receives the prefab's GameObject.
                var achievements = ScriptableObject.CreateInstance<AchievementsSettings>();
                var list = (List<AchievementsSettings.AchievementSettings>)Inspector.Get(achievements, "achievements");
                foreach (EAchievementsId id in System.Enum.GetValues(typeof(EAchievementsId)))
                    list.Add(new AchievementsSettings.AchievementSettings { achievementId = id, icon = PlayerSprite(id.ToString()) });
                Inspector.Set(a, "itemPrefab", Engine.BuildPrefab<AchievementItem>("AchievementItem", i => Inspector.Set(i, "achievementsSettings", achievements)).gameObject);
                var scroll = (ScrollRect)Inspector.Get(a, "scrollRect");
                // The scroll content is the VerticalLayoutGroup child found under scrollRect, so
                // items added there are stacked vertically.
                scroll.content = (RectTransform)Child<VerticalLayoutGroup>(a, "scrollRect", "content").transform;
                ScreenButton(a, null, "backButton", "Back", "GoBack");
            });
        }

        /// <summary>
        /// Six caption rows in a fixed order, then the OK button wired to OnOkBtnClick.
        /// </summary>
        static void PlayerStatistics(PlayerStatisticsPopup p)
        {
            PlayerCaption(p, "statusValue", "Status");
            PlayerCaption(p, "levelValue", "Level");
            PlayerCaption(p, "ownedRobotsValue", "Robots");
            PlayerCaption(p, "gameStageValue", "Stage");
            PlayerCaption(p, "wonBattlesValue", "Won");
            PlayerCaption(p, "lostBattlesValue", "Lost");
            ScreenButton(p, null, "okButton", "OK", "OnOkBtnClick");
        }

        // A button that only the inspector held, with its label and its wired handler, under parent (or the root).
        static Text PlayerText(Component root, string parent, string name, string value)
        {
            // With no parent the text is built new under root; otherwise an existing Text named
            // name is taken from under the parent child. A text named "title" is moved to the
            // front of its siblings, so PlayerText(o, null, "title", "Options") puts the title
            // first.
            Text text = parent == null ? Engine.Build<Text>(name, root.transform) : Child<Text>(root, parent, name);
            text.text = value;
            if (name == "title")
                text.transform.SetAsFirstSibling();
            return text;
        }

        // A value text shown under its caption.
        static Text PlayerCaption(Component root, string field, string caption)
        {
            // The caption is built new under root, named field plus "Caption". The existing value
            // text is then moved inside it with local values kept, so the value is shown under its
            // caption. The value is returned so callers can set it.
            Text value = (Text)Inspector.Get(root, field);
            value.transform.SetParent(PlayerText(root, null, field + "Caption", caption).transform, false);
            return value;
        }

        static Sprite PlayerSprite(string name)
        {
            // Each call makes a new 4 by 4 texture and a sprite covering all of it, pivoted at the
            // centre. The sprite is named so icons can be told apart.
            Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
