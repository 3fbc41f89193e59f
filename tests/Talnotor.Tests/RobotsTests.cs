/*
 * Exercises the robots through text commands: the library and its XP stats, renaming, weapons and
 * skills, moving robots between player and base, building, charge stations, the factory,
 * specialization and the robot statistics popup. Location is set with gps commands, using the
 * three fixed points, and a few steps are waited out so the place can be reached before its button
 * is clicked. Tests assert on screen text and on the logged requests, through Last or Count. Some
 * tests replace the GET_ALL_ROBOTS answer and call GameData.Instance.UpdateRobotsData so the new
 * roster is loaded before the screens read it.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GameSparks.Core;
using GameSparksHost;
using Xunit;

namespace Talnotor.Tests
{
    // The robots (jobs 19-28). Data/GET_ALL_ROBOTS.json: Blaze (r1, fire, carried), a water robot (r2, library),
    // Gale (r3, air, at the factory), Moss (r4, nature, carried); list cells are clicked by their model ("WaterUni(Clone)").
    public class RobotsTests
    {
        /// <summary>
        /// The base, the robotic factory and the charge station as gps commands.
        /// </summary>
        const string AtBase = "gps 51.5006 31.2857", AtFactory = "gps 51.5013 31.2836", AtStation = "gps 51.502 31.2857";

        static GSData Last(string key)
        {
            // Throws when no request with that key was logged, failing the test.
            return Server.Received.Last(r => r.Key == key).Data;
        }

        static int Count(string key)
        {
            // Counts every logged request with the key, so the tests compare counts before and
            // after an action.
            return Server.Received.Count(r => r.Key == key);
        }

        /// <summary>
        /// CallerFilePath fills here with this source file's path, so the Data folder is found
        /// beside it, wherever the tests run.
        /// </summary>
        static string DataFile(string name, [CallerFilePath] string here = "")
        {
            return Path.Combine(Path.GetDirectoryName(here), "Data", name);
        }

        // Walks to the charge station and opens it.
        static string Station()
        {
            Run.Do(AtStation);
            // One wait step before the click lets the station appear.
            Run.Do("wait 1");
            return Run.Do("click ChargeStation");
        }

        static string Library()
        {
            Run.World();
            Run.Do("click mapProfileButton");
            // Opens the robots library from the map profile and returns its text.
            return Run.Do("click robotsButton");
        }

        static string AtBaseProfile()
        {
            Run.World();
            Run.Do(AtBase);
            // Three wait steps let the base profile become available after moving there.
            Run.Do("wait 3");
            return Run.Do("click profileButton");
        }

        [Fact]
        public void LibraryListsTheRosterFiltersByElementAndShowsXPStats()
        {
            string library = Library();
            Assert.Contains("Blaze", library);
            Assert.Contains("Gale", library);
            // The library asks XP stats for the first robot as it opens, and again for each cell
            // clicked.
            Assert.Equal("r1", Last("ROBOT_GET_XP_STATS").GetString("robotId"));
            string water = Run.Do("click Cell 1");
            Assert.Equal("r2", Last("ROBOT_GET_XP_STATS").GetString("robotId"));
            // Carriage returns are stripped so the multi-line match works whatever line ending the
            // stats text uses.
            Assert.Contains("Lost\n2", water.Replace("\r", ""));
            Assert.DoesNotContain("Blaze", Run.Do("click Water"));
        }

        [Fact]
        public void RevisitedLibraryAsksXPStatsOncePerSelection()
        {
            Library();
            Run.Do("click backButton");
            Run.Do("click robotsButton");
            // Counting after reopening the library means the click must add exactly one XP stats
            // request, not one per visit.
            int before = Count("ROBOT_GET_XP_STATS");
            Run.Do("click Cell 1");
            Assert.Equal(before + 1, Count("ROBOT_GET_XP_STATS"));
        }

        [Fact]
        public void EmptyLibraryComesBackFromConstruction()
        {
            Run.World();
            Server.Answer("GET_ALL_ROBOTS", "{\"scriptData\":{\"response\":{\"data\":[]}}}");
            // Reloads the roster from the empty answer before the library opens.
            GameData.Instance.UpdateRobotsData();
            Run.Do("click mapProfileButton");
            Run.Do("click robotsButton");
            Run.Do("click constructButton");
            // Back from construction must leave no wait overlay and return to the library.
            Assert.DoesNotContain("Please wait...", Run.Do("click backButton"));
            Assert.Equal(EScreenType.RobotsLibraryScreen, ScreensManager.Instance.GetCurrentOpenedScreenType());
        }

        [Fact]
        public void RenameSendsTheNewNameAndUnchangedJustCloses()
        {
            Library();
            Assert.Contains("nameInputField: \"Blaze\"", Run.Do("click renameButton"));
            // Confirming the unchanged name closes the field and sends no ROBOT_SET_NAME.
            Assert.DoesNotContain("nameInputField", Run.Do("click okButton"));
            Assert.Equal(0, Count("ROBOT_SET_NAME"));
            Run.Do("click renameButton");
            Run.Do("type nameInputField Inferno");
            Assert.Contains("Inferno", Run.Do("click okButton"));
            Assert.Equal("Inferno", Last("ROBOT_SET_NAME").GetString("name"));
        }

        [Fact]
        public void ProfileInstallsAWeaponOnlyWhenOneIsChosen()
        {
            Library();
            string profile = Run.Do("click profileButton");
            Assert.Contains("12 damage", profile);
            Assert.Contains("[SK_Might]", profile);
            Run.Do("click gunSlot");
            // Installing with no item chosen shows a prompt and sends no request; the popup must
            // be closed before the next click.
            Assert.Contains("Please select item!", Run.Do("click installButton"));
            Assert.Equal(0, Count("INSTALL_ITEM_IN_ROBOT"));
            Run.Do("click OneButtonPopup(Clone)/button");
            Run.Do("click RPListItem(Clone)");
            // After picking the listed item, Laser is installed into the robot.
            Assert.Contains("Weapon installed successfully.", Run.Do("click installButton"));
            Assert.Equal("Laser", Last("INSTALL_ITEM_IN_ROBOT").GetString("itemId"));
        }

        [Fact]
        public void SkillUpgradeNeedsSkillPoints()
        {
            Library();
            Run.Do("click Cell 1");
            Run.Do("click profileButton");
            Run.Do("click SK_Might");
            // The water robot in Cell 1 has no skill point, so the upgrade is refused and nothing
            // is sent.
            Assert.Contains("You need a skill point to upgrade this skill.", Run.Do("click upgButton"));
            Assert.Equal(0, Count("ROBOT_UPGRADE_SKILL"));
            Run.Do("click OneButtonPopup(Clone)/button");
            Run.Do("click skillBackButton");
            Run.Do("click backButton");
            Run.Do("click Cell 0");
            Run.Do("click profileButton");
            Run.Do("click SK_Might");
            // Blaze in Cell 0 can upgrade Might to 2; a full skills fetch follows.
            Assert.Contains("Might 2", Run.Do("click upgButton"));
            Assert.Equal("SK_Might", Last("ROBOT_UPGRADE_SKILL").GetString("skillId"));
            Assert.Equal("full", Last("ROBOT_GET_SKILLS").GetString("type"));
        }

        [Fact]
        public void SkillPanelShownWithoutASkillClosesOnItsButton()
        {
            Library();
            Run.Do("click profileButton");
            // skillInfo is read straight from the open screen and shown for a robot with no skill
            // chosen.
            var info = (RobotSkillInfoPanel)Talnotor.Play.Inspector.Get(ScreensManager.Instance.TopScreen, "skillInfo");
            info.Show(GameData.Instance.Robots[0]);
            Run.Do("click upgButton");
            // upgButton must just hide the panel and send no upgrade.
            Assert.False(info.gameObject.activeSelf);
            Assert.Equal(0, Count("ROBOT_UPGRADE_SKILL"));
        }

        [Fact]
        public void LeaveTakeMovesALibraryRobotToThePlayerAndACarriedOneCannotTakeTwoSlots()
        {
            AtBaseProfile();
            string screen = Run.Do("click leaveTakeButton");
            // Slot 3 is the first empty one; clicking carried Blaze then a slot leaves it so, and
            // the library water robot moves the gap to slot 4.
            Assert.Contains("3\n  empty", screen.Replace("\r", ""));
            Run.Do("click FireUni(Clone)");
            Assert.Contains("3\n  empty", Run.Do("click slotRoot").Replace("\r", ""));
            Run.Do("click WaterUni(Clone)");
            Assert.Contains("4\n  empty", Run.Do("click slotRoot").Replace("\r", ""));
            Run.Do("click okButton");
            GSData move = Last("MOVE_ROBOT_TO");
            // Confirming sends one move to site type 0 for r2 only.
            Assert.Equal(0, move.GetInt("siteType"));
            Assert.Equal(new[] { "r2" }, move.GetStringList("robotId"));
            Assert.Equal(1, Count("MOVE_ROBOT_TO"));
        }

        [Fact]
        public void ConstructionBuildsOnlyAKindWithAllParts()
        {
            Library();
            Run.Do("click constructButton");
            string water = Run.Do("click WaterUni(Clone)");
            // Build is disabled for the water robot; clicking a missing part offers the shop, and
            // secondBtn declines it.
            Assert.Contains("[buildButton] Build (disabled)", water);
            Assert.Contains("You do not have this part. Buy it in the shop?", Run.Do("click RobotConstructionPartItem(Clone)"));
            Run.Do("click secondBtn");
            // Fire has both parts, "2/2", so building sends element 1.
            Assert.Contains("2/2", Run.Do("click FireUni(Clone)"));
            Assert.Contains("Your new robot is ready!", Run.Do("click buildButton"));
            Assert.Equal(1, Last("CREATE_ROBOT").GetInt("element"));
        }

        [Fact]
        public void ChargeStationChargesForTheChosenCurrencyOrOffersTheShop()
        {
            Run.World();
            Station();
            Run.Do("click FireUni(Clone)");
            Run.Do("click currencyDropdownForRobot");
            // Utri is chosen in the dropdown, and the charge sends currency type 2 for Blaze
            // alone.
            Run.Do("click currencyDropdownForRobot/contentRoot/Utri");
            // After this 9999 price answer, charge-all ends with the shortage message and offers
            // the shop instead of a second charge; secondBtn opens the market.
            Server.Answer("STATION_GET_PRICE", "{\"scriptData\":{\"response\":{\"data\":{\"1\":9999}}}}");
            Assert.Contains("Your robots are charged.", Run.Do("click regenerateButton"));
            GSData charge = Last("STATION_CHARGE_ROBOTS");
            Assert.Equal(2, charge.GetInt("currencyType"));
            Assert.Equal(new[] { "r1" }, charge.GetStringList("robotsList"));

            Run.Do("click OneButtonPopup(Clone)/button");
            Assert.Contains("You do not have enough resources to charge the robots.", Run.Do("click regenerateAllButton"));
            Assert.Equal(1, Count("STATION_CHARGE_ROBOTS"));
            Run.Do("click secondBtn");
            Assert.Equal(EScreenType.MarketShopScreen, ScreensManager.Instance.GetCurrentOpenedScreenType());
        }

        [Fact]
        public void RegenerationAtTheBaseIsFree()
        {
            AtBaseProfile();
            Run.Do("click regenerateButton");
            Run.Do("click Cell 2");
            Assert.Contains("Your robots are charged.", Run.Do("click regenerateButton"));
            GSData charge = Last("STATION_CHARGE_ROBOTS");
            // At the base the charge is sent with currency type 0 for r4, the robot in Cell 2.
            Assert.Equal(0, charge.GetInt("currencyType"));
            Assert.Equal(new[] { "r4" }, charge.GetStringList("robotsList"));
        }

        [Fact]
        public void ChargeStationChargesNothingWhosePriceDidNotCome()
        {
            Run.World();
            Station();
            Run.Do("click FireUni(Clone)");
            // After this price error only one charge request is logged, and further attempts,
            // charge-all included, leave the count at one.
            Server.Answer("STATION_GET_PRICE", "{\"error\":{\"price\":\"FAILED\"}}");
            Run.Do("click regenerateButton");
            Run.Do("click OneButtonPopup(Clone)/button");
            Run.Do("click NatureUni(Clone)");
            Run.Do("click regenerateButton");
            Assert.Equal(1, Count("STATION_CHARGE_ROBOTS"));
            Run.Do("click regenerateAllButton");
            Assert.Equal(1, Count("STATION_CHARGE_ROBOTS"));
        }

        [Fact]
        public void ChargeStationListKeepsNoSelectionOfARobotThatLeft()
        {
            Run.World();
            Station();
            Run.Do("click NatureUni(Clone)");
            // The new roster keeps only r1, so Nature, selected before, is gone when the station
            // reopens.
            Server.Answer("GET_ALL_ROBOTS", "{\"scriptData\":{\"response\":{\"data\":[{\"_id\":{\"$oid\":\"r1\"},\"name\":\"Blaze\",\"site\":{\"siteType\":0},"
                + "\"element\":1,\"type\":4,\"charge\":5,\"maxCharge\":10,\"level\":2,\"skills\":[]}]}}}");
            GameData.Instance.UpdateRobotsData();
            Run.Do("click backButton");
            Run.Do("click ChargeStation");
            // Blaze opens with its own charge 5/10, not a stale selection.
            Assert.Contains("Blaze\nCharge\n5/10", Run.Do("click FireUni(Clone)").Replace("\r", ""));
        }

        [Fact]
        public void ChargeAllLeavesRobotsElsewhereAsTheyAre()
        {
            Run.World();
            // The edits set the library water robot r2 to charge 3 and the air robot r3 at the
            // factory to 2.
            Server.Answer("GET_ALL_ROBOTS", File.ReadAllText(DataFile("GET_ALL_ROBOTS.json"))
                .Replace("\"site\":{\"siteType\":1},\"element\":4,\"type\":4,\"charge\":10", "\"site\":{\"siteType\":1},\"element\":4,\"type\":4,\"charge\":3")
                .Replace("\"site\":{\"siteType\":3},\"element\":2,\"type\":4,\"charge\":10", "\"site\":{\"siteType\":3},\"element\":2,\"type\":4,\"charge\":2"));
            GameData.Instance.UpdateRobotsData();
            Station();
            Run.Do("click regenerateAllButton");
            Run.Do("click OneButtonPopup(Clone)/button");
            // Charge-all at the station sends only the carried r1 and r4, and r2 keeps its charge
            // 3.
            Assert.Equal(new[] { "r1", "r4" }, Last("STATION_CHARGE_ROBOTS").GetStringList("robotsList"));
            Assert.Equal(3, GameData.Instance.Robots.Find(x => x.Id == "r2").Charge);

            Run.Do("click backButton");
            Run.Do(AtBase);
            Run.Do("wait 3");
            Run.Do("click profileButton");
            Run.Do("click regenerateButton");
            Run.Do("click regenerateAllButton");
            Run.Do("click OneButtonPopup(Clone)/button");
            // Charge-all at the base sends only r2, and r3 at the factory keeps its charge 2.
            Assert.Equal(new[] { "r2" }, Last("STATION_CHARGE_ROBOTS").GetStringList("robotsList"));
            Assert.Equal(2, GameData.Instance.Robots.Find(x => x.Id == "r3").Charge);
        }

        [Fact]
        public void FactoryStartsAnUpgradeAndTakesBackAFinishedOne()
        {
            Run.World();
            Run.Do(AtFactory);
            Run.Do("wait 1");
            string current = Run.Do("click RoboticFactory");
            Assert.Contains("Attack 01:00:00, Defence done", current);
            // A wait step runs the countdown below one hour.
            Assert.Contains("Attack 00:59:5", Run.Do("wait 1"));
            Run.Do("click newUpgradeButton");
            Run.Do("click Robot");
            Run.Do("click slot1");
            Run.Do("click chooseButton");
            // slot1 picks the attack upgrade for the price request, and a wait step shows the
            // price "30 Nova, 5 Utri".
            Assert.Equal(new[] { "attack" }, Last("FACTORY_GET_PRICE").GetStringList("upgradeList"));
            Assert.Contains("30 Nova, 5 Utri", Run.Do("wait 1"));
            Assert.Contains("[newUpgradeButton]", Run.Do("click upgradeButton"));
            Assert.Equal("r1", Last("FACTORY_UPGRADE_ROBOT").GetString("robotId"));
            // Clicking the title shows the finished upgrade's take-back button; taking it back
            // sends r3.
            Assert.Contains("[endUpgradeButton] Take back", Run.Do("click titleText"));
            Run.Do("click endUpgradeButton");
            Assert.Equal("r3", Last("FACTORY_END_UPGRADE_ROBOT").GetString("robotId"));
        }

        [Fact]
        public void SpecializationNeedsBothChoices()
        {
            Run.World();
            Run.Do("open ChooseSpecializationScreen");
            // Each step refuses to go on until its choice is made; each popup is closed before the
            // next click.
            Assert.Contains("Please choose an element.", Run.Do("click nextButton"));
            Run.Do("click OneButtonPopup(Clone)/button");
            Run.Do("click Water");
            Run.Do("click nextButton");
            Assert.Contains("Please choose a specialization.", Run.Do("click okBtn"));
            Run.Do("click OneButtonPopup(Clone)/button");
            Run.Do("click Auxiliary2");
            Assert.Contains("Your specialization is set.", Run.Do("click okBtn"));
            GSData set = Last("SET_PLAYER_SPECIALITY");
            // The robot value 4 comes from choosing Water, and auxiliary 2 from Auxiliary2.
            Assert.Equal(4, set.GetInt("robot"));
            Assert.Equal(2, set.GetInt("auxiliary"));
        }

        [Fact]
        public void StatisticsPopupShowsTheRobot()
        {
            Run.World();
            ScreensManager.ShowRobotStatisticsPopup(GameData.Instance.Robots[0]);
            // One wait step lets the popup draw; carriage returns are stripped before matching its
            // lines.
            string popup = Run.Do("wait 1").Replace("\r", "");
            Assert.Contains("Blaze\nSite\nPlayer\nLevel\n2\nSkills\n1\nCharge\n5\nWon\n3\nLost\n1", popup);
        }
    }
}
