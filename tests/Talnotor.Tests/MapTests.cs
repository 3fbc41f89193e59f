/*
 * Tests the world map: the start position, GPS being off, region loading, collecting, the home
 * base, the tutorial's neutral robot, wild robots, the HUD, structures, quests, the camera and
 * curve smoothing. Last and Count read requests from Server.Received, and Top reads the currently
 * opened screen type. Go moves the avatar and waits one second. World runs extra setup on
 * Game.BeforeStart so that server answers or device state are in place before the game starts.
 * Push hands a Data file to the game with the "push" command.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GameSparks.Core;
using GameSparksHost;
using UnityHost;
using Xunit;

namespace Talnotor.Tests
{
    // The world map (jobs 10-18): start at 51.5013, 31.28466; Data/GET_TILES_FOR_REGION.json places each object about 70 m away.
    public class MapTests
    {
        /// <summary>
        /// Each value is a Run.Do GPS command. They differ from the start point by about 0.0007 in
        /// latitude or 0.001 in longitude: AtNova is 51.502 against 51.5013, and AtPortal is
        /// 31.2857 against 31.28466.
        /// </summary>
        const string AtNova = "gps 51.502 31.2847", AtItem = "gps 51.5006 31.2847", AtPortal = "gps 51.5013 31.2857",
            AtFactory = "gps 51.5013 31.2836", AtStation = "gps 51.502 31.2857", AtRobot = "gps 51.5006 31.2836", AtBase = "gps 51.5006 31.2857";

        static GSData Last(string key)
        {
            // Last throws when no request with the key was recorded.
            return Server.Received.Last(r => r.Key == key).Data;
        }

        static int Count(string key)
        {
            return Server.Received.Count(r => r.Key == key);
        }

        static EScreenType Top()
        {
            return ScreensManager.Instance.GetCurrentOpenedScreenType();
        }

        // The avatar walks to a GPS position within a second.
        static string Go(string gps)
        {
            Run.Do(gps);
            return Run.Do("wait 1");
        }

        // A returning player, with the server's answers or the device set up before the start.
        static string World(System.Action setup)
        {
            // The previous hook runs first, then the test's setup. The finally block restores the
            // hook even if Run.World throws, so later tests start with it unchanged.
            System.Action before = Talnotor.Play.Game.BeforeStart;
            Talnotor.Play.Game.BeforeStart = () => { before(); setup(); };
            try
            {
                return Run.World();
            }
            finally
            {
                Talnotor.Play.Game.BeforeStart = before;
            }
        }

        static string Push(string file, [CallerFilePath] string here = "")
        {
            // The Data file path is handed to the game's "push" command, so the file name must
            // include its extension.
            return Run.Do("push " + Path.Combine(Path.GetDirectoryName(here), "Data", file));
        }

        [Fact]
        public void ReturningPlayerOpensTheMapAtTheDevicePosition()
        {
            string world = Run.World();
            Assert.Contains("[questsButton] Quests", world);
            Assert.Contains("500", world);
            GSData location = Last("PLAYER_UPDATE_LOCATION").GetGSData("location");
            // In the location update, x holds latitude and y holds longitude, each compared to
            // four decimals.
            Assert.Equal(51.5013, location.GetDouble("x").Value, 4);
            Assert.Equal(31.28466, location.GetDouble("y").Value, 4);
        }

        [Fact]
        public void DisabledGpsShowsItsPopupUntilEnabled()
        {
            Assert.Contains("GPS is disabled. Please enable GPS and try again.", World(() => Engine.LocationEnabled = false));
            // With location disabled before start, no region is requested. Switching GPS on and
            // closing the popup loads the objects within two seconds.
            Assert.Equal(0, Count("GET_TILES_FOR_REGION"));
            Run.Do("gps on");
            Run.Do("click OneButtonPopup(Clone)/button");
            Assert.Contains("Wild robot", Run.Do("wait 2"));
        }

        [Fact]
        public void ObjectsOfTheRegionComeAndGoWithThePlayer()
        {
            string world = Run.World();
            foreach (string label in new[] { "Nova", "Robot part", "Portal", "Robotic factory", "Charge station", "Wild robot", "Home base" })
                Assert.Contains(label, world);
            Assert.DoesNotContain("Amelinium", world);
            GSData region = Last("GET_TILES_FOR_REGION");
            // In the region request, x bounds longitude and y bounds latitude, the opposite of the
            // location update.
            Assert.InRange(31.28466, region.GetGSData("leftDown").GetDouble("x").Value, region.GetGSData("rightTop").GetDouble("x").Value);
            Assert.InRange(51.5013, region.GetGSData("leftDown").GetDouble("y").Value, region.GetGSData("rightTop").GetDouble("y").Value);

            // Moving 0.01 north in latitude leaves the region, so other objects such as Utrian
            // replace Nova.
            string far = Run.Do("gps 51.5113 31.2847");
            Assert.Contains("Utrian", far);
            Assert.DoesNotContain("Nova", far);
        }

        [Fact]
        public void ObjectsInRangeAreCollected()
        {
            Run.World();
            // From the start point Nova is out of range, and clicking it sends no collect request.
            Run.Do("click Nova");
            Assert.Equal(0, Count("COLLECT_RESOURCE"));

            Go(AtNova);
            int balances = Count("PLAYER_CHECK_BALANCE");
            string collected = Run.Do("click Nova");
            Assert.Equal("res-1", Last("COLLECT_RESOURCE").GetString("resourceId"));
            Assert.Contains("Collected: x5 Nova", collected);
            Assert.DoesNotContain("\nNova\n", collected);
            // A collected resource triggers exactly one balance check; a collected item triggers
            // exactly one AccountDetails request.
            Assert.Equal(balances + 1, Count("PLAYER_CHECK_BALANCE"));

            Go(AtItem);
            int details = Count("AccountDetails");
            Assert.Contains("Collected: Robot head", Run.Do("click RobotPart"));
            Assert.Equal(details + 1, Count("AccountDetails"));
        }

        [Fact]
        public void FailedCollectsLeaveTheObjects()
        {
            Run.World();
            // The resource reply reports collected false, and the item reply carries an error.
            // Both objects stay, and no account refresh follows.
            Server.Answer("COLLECT_RESOURCE", "{\"scriptData\":{\"response\":{\"data\":{\"tileId\":\"tile-a1\",\"resourceId\":\"res-1\",\"collected\":false}}}}");
            Server.Answer("COLLECT_ITEM", "{\"error\":{\"item\":\"NOT_IN_RANGE\"}}");
            Go(AtNova);
            Assert.Contains("Nova", Run.Do("click Nova"));
            Go(AtItem);
            int details = Count("AccountDetails");
            string screen = Run.Do("click RobotPart");
            Assert.Contains("Robot part", screen);
            Assert.DoesNotContain("Collected", screen);
            Assert.Equal(details, Count("AccountDetails"));
        }

        [Fact]
        public void FailedRegionKeepsTheMapAndRetriesAfterMoving()
        {
            Run.World();
            Server.Answer("GET_TILES_FOR_REGION", "{\"error\":{\"region\":\"FAILED\"}}");
            // A failed region load keeps the objects already on the map.
            Assert.Contains("Nova", Run.Do("gps 51.5113 31.2847"));
            Server.Answer("GET_TILES_FOR_REGION", File.ReadAllText(Path.Combine(DataDir(), "GET_TILES_FOR_REGION.json")));
            // Returning to the start and leaving again retries the region with the fixture reply,
            // and Utrian appears.
            Assert.Contains("Nova", Run.Do("gps 51.5013 31.28466"));
            Assert.Contains("Utrian", Run.Do("gps 51.5113 31.2847"));
        }

        static string DataDir([CallerFilePath] string here = "")
        {
            return Path.Combine(Path.GetDirectoryName(here), "Data");
        }

        [Fact]
        public void HomeBaseIsSetFirstAndStylesTheHudNearIt()
        {
            // A base entry with type 0 and no position prompts placing the base, which is saved at
            // the current latitude.
            string world = World(() => Server.Answer("GET_BASE_LOCATION", "{\"scriptData\":{\"response\":{\"data\":[{\"type\":0}]}}}"));
            Assert.Contains("The base will be set in your current position.", world);
            string placed = Run.Do("click OneButtonPopup(Clone)/button");
            GSData position = Last("SAVE_BASE_POSITION").GetGSData("basePosition");
            Assert.Equal(51.5013, position.GetDouble("x").Value, 4);
            Assert.Contains("[baseButton] Base", placed);

            // At the portal, about 0.001 in longitude from the base, the HUD switches from the
            // Base button to Profile.
            string away = Go(AtPortal);
            Assert.DoesNotContain("[baseButton] Base", away);
            Assert.Contains("[mapProfileButton] Profile", away);
        }

        [Fact]
        public void HomeBaseWithoutAPositionIsNotPlaced()
        {
            World(() => Server.Answer("GET_BASE_LOCATION", "{\"scriptData\":{\"response\":{\"data\":[{\"type\":0}]}}}"));
            // This save reply has no position, so no Home base object is placed.
            Server.Answer("SAVE_BASE_POSITION", "{\"scriptData\":{\"response\":{\"data\":{\"success\":true,\"type\":0,\"baseRadius\":30,\"movesLeft\":1,\"moveCost\":100}}}}");
            Assert.DoesNotContain("Home base", Run.Do("click OneButtonPopup(Clone)/button"));
        }

        [Fact]
        public void NeutralRobotWalksUpAndTheFirstRobotIsCaught()
        {
            // Setting catched to false in the profile starts the first-robot tutorial. Thirty
            // seconds gives the neutral robot time to walk up.
            string world = World(() => Server.Answer("GET_PLAYERS_INFO",
                File.ReadAllText(Path.Combine(DataDir(), "GET_PLAYERS_INFO.json")).Replace("\"catched\":true", "\"catched\":false")));
            Assert.Contains("An undefined neutral robot moves to you.", world);
            Assert.Contains("Neutral robot", Run.Do("click OneButtonPopup(Clone)/button"));
            Assert.Contains("This robot wants to join you. Accept him?", Run.Do("wait 30"));
            Run.Do("click OneButtonPopup(Clone)/button");
            Assert.Equal(EScreenType.ElementAssigningScreen, Top());
            // Confirming without an element asks for one. After Fire is chosen, the catch is sent
            // with element "fire".
            Assert.Contains("Please select element.", Run.Do("click okButton"));
            Run.Do("click OneButtonPopup(Clone)/button");
            Run.Do("click Fire");
            Assert.Contains("You catched first robot!", Run.Do("click okButton"));
            Assert.Equal("fire", Last("TUTOR_CATCH_ROBOT").GetString("element"));
        }

        [Fact]
        public void WildRobotInRangeOffersAFight()
        {
            Run.World();
            string fight = Go(AtRobot);
            Assert.Contains("Let's fight!!!", fight);
            Assert.DoesNotContain("Let's fight!!!", Go("gps 51.5013 31.28466"));

            // SITE and CHARGE are placeholders replaced in each variant. Charge 0 asks for a
            // recharge; site 1 with full charge asks to take robots. UpdateRobotsData fetches the
            // robots again, using the new answer.
            string robot = "{\"_id\":{\"$oid\":\"x1\"},\"site\":{\"siteType\":SITE},\"element\":1,\"type\":4,\"charge\":CHARGE,\"maxCharge\":10,\"level\":1,\"skills\":[]}";
            Server.Answer("GET_ALL_ROBOTS", "{\"scriptData\":{\"response\":{\"data\":[" + robot.Replace("SITE", "0").Replace("CHARGE", "0") + "]}}}");
            GameData.Instance.UpdateRobotsData();
            Assert.Contains("Recharge your robots", Go(AtRobot));
            Go("gps 51.5013 31.28466");
            Server.Answer("GET_ALL_ROBOTS", "{\"scriptData\":{\"response\":{\"data\":[" + robot.Replace("SITE", "1").Replace("CHARGE", "10") + "]}}}");
            GameData.Instance.UpdateRobotsData();
            Assert.Contains("take some robots", Go(AtRobot));
        }

        [Fact]
        public void HudOpensScreensAndMarksTrackObjects()
        {
            string world = Run.World();
            // The HUD shows the distance to a tracked object: 72 m from the start, and 104 m after
            // moving to the item.
            Assert.Contains("72 m", world);
            Run.Do("click questsButton");
            Assert.Equal(EScreenType.ComingSoonScreen, Top());
            Assert.Contains("104 m", Go(AtItem));
        }

        [Fact]
        public void StructuresAndPortalOpenTheirScreens()
        {
            Run.World();
            // The portal starts locked, so clicking it opens ComingSoonScreen. The confirm screen
            // is opened directly to send ACTIVATE_PORTAL. Portal requirements are expected to be
            // requested twice in this sequence.
            Assert.True(GameData.Instance.PortalData.IsLocked);
            Go(AtFactory);
            Run.Do("click RoboticFactory");
            Assert.Equal(EScreenType.RoboticFactoryScreen, Top());
            Go(AtStation);
            Run.Do("click ChargeStation");
            Assert.Equal(EScreenType.ChargeStationScreen, Top());
            // HideAllScreens clears the factory and station screens so that Top reflects only the
            // portal's screen.
            ScreensManager.HideAllScreens();
            Go(AtPortal);
            Run.Do("click Portal");
            Assert.Equal(EScreenType.ComingSoonScreen, Top());
            Run.Do("open PortalTravelConfirmScreen");
            Run.Do("click confirmTravelButton");
            Assert.Equal(1, Count("ACTIVATE_PORTAL"));
            Assert.Equal(2, Count("GET_PORTAL_REQUIREMENTS"));
        }

        [Fact]
        public void QuestsListWithRulesAndFollowMessages()
        {
            Run.World();
            string quests = Run.Do("open QuestsScreen");
            Assert.Contains("Open the portal", quests);
            Assert.Contains("1/3", quests);
            Assert.Contains("Win 3 battles", quests);
            Assert.Contains("piece-2(collect)", quests);
            // Pushing a quest update changes the shown progress from 1/3 to 2/3.
            Assert.Contains("2/3", Push("quest_updated.json"));
            string added = Push("quest_added.json");
            Assert.Contains("Find the relic", added);
            Assert.Contains("Collect the relic", added);
        }

        [Fact]
        public void QuestRulesCollapseAnimated()
        {
            Run.World();
            Run.Do("open QuestsScreen");
            Run.Do("click expanderButton");
            // Inspector.Get reads a field by name from the top screen and from the first quest
            // row. The casts must match the field types.
            var quest = ((System.Collections.Generic.List<QuestsElementUI>)Talnotor.Play.Inspector.Get(ScreensManager.Instance.TopScreen, "quests"))[0];
            var rules = (UnityEngine.RectTransform)Talnotor.Play.Inspector.Get(quest, "rulesContainer");
            Assert.True(rules.sizeDelta.y > 0);
            // Collapsing is animated, so the height reaches 0 only after the one-second wait.
            quest.SetExpanded(false);
            Run.Do("wait 1");
            Assert.Equal(0f, rules.sizeDelta.y);
        }

        [Fact]
        public void RemovedQuestRowsLeaveNoLocaleHandler()
        {
            Run.World();
            Run.Do("open QuestsScreen");
            Run.Do("click backButton");
            // An empty quest list removes the rows. Destroyed Unity objects compare equal to null,
            // so no language handler may still target a destroyed row.
            Server.Answer("QUEST_GET_ACTIVE_QUESTS", "{\"scriptData\":{\"response\":{\"data\":[],\"serverTime\":1700000000000}}}");
            QuestManager.Instance.GetActiveQuests();
            Run.Do("wait 1");
            Assert.DoesNotContain("Open the portal", Run.Do("open QuestsScreen"));
            Assert.DoesNotContain(PlayerTests.LanguageUpdateHandlers(), d => d.Target is UnityEngine.Object o && o == null);
        }

        [Fact]
        public void PinchTurnsTheCameraAndCheatDragMovesThePlayer()
        {
            // Cheat mode, enabled through the debug panel, lets a drag move the player.
            DebugTests.Debugger();
            Run.Do("click IsCheatMode");
            Run.Do("click SRClose");
            Run.Do("click playButton");
            Run.Do("pinch 100 30");
            // A pinch must bring distanceNorm below 0.5 and turn the view away from straight
            // behind.
            Assert.True(CameraController.Instance.distanceNorm < 0.5f);
            Assert.NotEqual(new UnityEngine.Vector3(0, 0, -1), CameraController.Instance.BehindDirectionVector);
            UnityEngine.Vector2 before = GPSManager.Instance.CurrentLocation;
            Run.Do("drag 0 300");
            Assert.NotEqual(before, GPSManager.Instance.CurrentLocation);
        }

        [Fact]
        public void CubicSmoothingOfFivePointsWrapsToTheFirstPoints()
        {
            // Five points (i, 0, i²) smoothed with argument 4 give 8 points. curve[4] equals
            // points[3], and the last point, curve[7], equals points[1], wrapping back to the
            // start.
            var points = Enumerable.Range(0, 5).Select(i => new UnityEngine.Vector3(i, 0, i * i)).ToList();
            var curve = Talnotor.Helpers.MeshUtils.SmoothCurveCubic(points, 4);
            Assert.Equal(8, curve.Count);
            Assert.Equal(points[3], curve[4]);
            Assert.Equal(points[1], curve[7]);
        }
    }
}
