/*
 * Exposes one shared options object whose public properties and parameterless methods are grouped
 * by Category attributes into debug panels: battle log, currency, items, market, enemy spawning,
 * player and robot management, quests, station, factory and screens. Most actions build a
 * dictionary holding a "method" name and its parameters, wrap it in GSRequestData, and send it as
 * a GameSparks LogEventRequest under DEBUG_PLAYER, with an "action" attribute naming the area
 * ("player", "item", "robots", "skills"). GetResponseData unwraps replies from
 * ScriptData.response.data. The callbacks then log the JSON, refresh local GameData or map
 * objects, or store a newline-joined text list in a read-only property. Some selections need their
 * list call first: GetAvailableItems before ItemIdIndex, GetIAPs before ProductIdIndex,
 * RefreshLibrary before RobotIndex, and GetSkills before SkillIndex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Talnotor.DataTemplates.Shop;
using SRDebugger;
using Facebook.Unity;
using GameSparks.Api.Responses;
using GameSparks.RT;
using Talnotor.GameScene;
using Talnotor.Responses;
using Talnotor.Extensions.GSHelpers;
using UnityEngine.SceneManagement;
using Talnotor.Extensions;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Core;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Quests;
using Talnotor.UINew.Market;

/// <summary>
/// Please never use this class as a type of any field or property
/// It needs exclusively to generate SRDebugger options
/// </summary>
public class SROptions
{
    /// <summary>
    /// Mirrors whether the battle log overlay is shown, and only changes while a battlefield HUD
    /// exists.
    /// </summary>
    private bool isbattleLog;

    /// <summary>
    /// The instantiated overlay, kept so it can be destroyed when logging is turned off.
    /// </summary>
    private GameObject goBattleLog;

    private BattleLog battleLog;

    /// <summary>
    /// Subscribed to GameSparksManager.RTPacketListner while the overlay is on. Each real-time
    /// packet makes the log redraw, and the packet itself is not read here.
    /// </summary>
    private void OnRTPacket(GameSparks.RT.RTPacket packet)
    {
        battleLog.UpdateLog();
    }
    /// <summary>
    /// Turning this on instantiates BattleLogPref under the object named "BattleFieldScreen(Clone)"
    /// and subscribes OnRTPacket. Turning it off unsubscribes and destroys the overlay. Without a
    /// battlefield HUD nothing changes, but the change notice is still raised, so the panel
    /// re-reads and shows the unchanged value.
    /// </summary>
    [Category("Battle")]
    public bool IsBattleLog
    {
        get
        {
            return this.isbattleLog;
        }
        set
        {
            if (ScreensManager.Instance.BattleFieldHUD != null)
            {
                if (value)
                {
                    this.goBattleLog = UnityEngine.Object.Instantiate<GameObject>(Cheat.Instance.BattleLogPref, GameObject.Find("BattleFieldScreen(Clone)").transform);
                    this.battleLog = goBattleLog.GetComponent<BattleLog>();
                    GameSparksManager.RTPacketListner += OnRTPacket;
                }
                else
                {
                    GameSparksManager.RTPacketListner -= OnRTPacket;
                    UnityEngine.Object.Destroy(goBattleLog);
                }

                this.isbattleLog = value;
            }
            OnPropertyChanged("IsBattleLog");
        }
    }

    [Category("Player. Currency")]
    [Sort(1)]
    public ECurrencyType CurrencyType { get; set; }

    [Category("Player. Currency")]
    [Sort(2)]
    public int Amount { get; set; }

    /// <summary>
    /// Passes CurrencyType and Amount to GameSparksManager. Whatever the callback receives, the
    /// local balance is then refreshed with Balance.Update(null).
    /// </summary>
    [Category("Player. Currency")]
    [Sort(3)]
    public void AddCurrency()
    {
        GameSparksManager.Instance.AddCurrency(this.CurrencyType, this.Amount, x =>
        {
            GameData.MyProfile.Balance.Update(null);
        });
    }

    /// <summary>
    /// Filter for GetAvailableItems. Any value except all is sent lowercased as the "type" field,
    /// so weapons becomes "weapons".
    /// </summary>
    public enum ESRItemTypes
    {
        all,
        weapons,
        parts,
        powerups,
        instants,
        decor,
        armour
    }

    private const string ItemsCategory = "Items. Management";

    /// <summary>
    /// Ids from the last item listing, in the order the server returned them. ItemIdIndex indexes
    /// into this list from 0.
    /// </summary>
    private List<string> AvailableItemIds = new List<string>();


    /// <summary>
    /// Shown as "0. id" lines, so the number in front of each line is the value to enter as
    /// ItemIdIndex. The Sort value of 10000 keeps it below the other item controls.
    /// </summary>
    [Category(ItemsCategory)]
    [Sort(10000)]
    public string AvailableItems { get; private set; }

    [Category(ItemsCategory)]
    [Sort(0)]
    public ESRItemTypes ItemType { get; set; }

    private int itemsCount = 1;

    private int itemIdIndex;

    /// <summary>
    /// The setter clamps into 0..Count-1 and copies the id at that position into ItemId; for
    /// example, 7 with five ids gives 4. With an empty list the clamp yields -1, ElementAtOrDefault
    /// returns null, and ItemId becomes null.
    /// </summary>
    [Category(ItemsCategory)]
    [Sort(1)]
    public int ItemIdIndex
    {
        get
        {
            return this.itemIdIndex;
        }
        set
        {
            this.itemIdIndex = value < 0 ? 0 : value >= AvailableItemIds.Count ? AvailableItemIds.Count - 1 : value;
            ItemId = AvailableItemIds.ElementAtOrDefault(itemIdIndex);
            OnPropertyChanged("ItemId");
            OnPropertyChanged("ItemIdIndex");
        }
    }
    /// <summary>
    /// Can also be typed directly, because AddItem sends whatever this holds.
    /// </summary>
    [Category(ItemsCategory)]
    [Sort(2)]
    public string ItemId { get; set; }

    [Category(ItemsCategory)]
    [Sort(3)]
    public int ItemsCount
    {
        get { return itemsCount; }
        set
        {
            itemsCount = value;
        }
    }

    /// <summary>
    /// Sends "list_items" under the "item" action. The reply arrives asynchronously in
    /// OnReceiveAvailItems.
    /// </summary>
    [Category(ItemsCategory)]
    [Sort(1000)]
    public void GetAvailableItems()
    {
        var data = new Dictionary<string, object>() { { "method", "list_items" } };
        if (ItemType != ESRItemTypes.all)
        {
            data["type"] = ItemType.ToString().ToLower();
        }

        new LogEventRequest().SetEventKey(DebugPLayerEventKey).SetEventAttribute("action", "item").SetEventAttribute("data", new GSRequestData(data)).Send(OnReceiveAvailItems);
    }

    /// <summary>
    /// Sends "add_wpn" with ItemsCount and ItemId, whatever ItemType is set to. OnAddItemResult
    /// reloads player data only when the server reports success.
    /// </summary>
    [Category(ItemsCategory)]
    [Sort(1001)]
    public void AddItem()
    {
        var data = new Dictionary<string, object>()
            {
                { "method", "add_wpn" },
                { "count", ItemsCount },
                { "id", ItemId }
            };

        new LogEventRequest().SetEventKey(DebugPLayerEventKey).SetEventAttribute("action", "item").SetEventAttribute("data", new GSRequestData(data)).Send(OnAddItemResult);
    }
    /// <summary>
    /// Replaces the id list from the "result" string list and rebuilds the numbered text. It then
    /// resets the selection to 0, so ItemId points at the first id of the new list.
    /// </summary>
    private void OnReceiveAvailItems(LogEventResponse rsp)
    {
        var data = GetResponseData(rsp);
        if (data != null)
        {
            AvailableItemIds = data.GetStringList("result");
            AvailableItems = string.Join("\n", AvailableItemIds.Select((x, i) => string.Format("{0}. {1}", i, x)).ToArray());
            OnPropertyChanged("AvailableItems");
            ItemIdIndex = 0;
            OnPropertyChanged("ItemIdIndex");
        }
    }
    /// <summary>
    /// Acts only when "result" is true. It asks GameData to update player data and then fetches it
    /// with an empty callback.
    /// </summary>
    void OnAddItemResult(LogEventResponse rsp)
    {
        var data = GetResponseData(rsp);
        if (data != null && data.GetBoolean("result", false))
        {
            GameData.Instance.UpdatePlayerData();
            GameData.Instance.GetPlayerData(x => { });
        }
    }
    
        
    private const string MarketCategory = "Market";

    private int productIdIndex;

    /// <summary>
    /// Same clamp as ItemIdIndex, but over the purchase ids filled by GetIAPs; for example, 3 with
    /// two products gives 1.
    /// </summary>
    [Category(MarketCategory)]
    [Sort(0)]
    public int ProductIdIndex
    {
        get
        {
            return this.productIdIndex;
        }
        set
        {
            this.productIdIndex = value < 0 ? 0 : value >= AvailablePoductsIdx.Length ? AvailablePoductsIdx.Length - 1 : value;
            ProductId = AvailablePoductsIdx.ElementAtOrDefault(productIdIndex);
            OnPropertyChanged("ProductId");
            OnPropertyChanged("ProductIdIndex");
        }
    }

    [Category(MarketCategory)]
    [Sort(1)]
    public string ProductId { get; set; }

    /// <summary>
    /// Does nothing while ProductId is empty. Otherwise it starts a store purchase through
    /// IAPManager with no completion callback.
    /// </summary>
    [Category(MarketCategory)]
    [Sort(2)]
    public void Buy()
    {
        if (!string.IsNullOrEmpty(ProductId))
            IAPManager.Instance.BuyProductID(ProductId, null);
    }

    /// <summary>
    /// Passed as the first argument of GetMarketIAPs.
    /// </summary>
    [Category(MarketCategory)]
    [Sort(4)]
    public bool NomadIAPs { get; set; }

    /// <summary>
    /// Walks every entry of every group in the reply and keeps only InAppMarketItem entries, taking
    /// each one's purchase id for IAPManager.CurrentPlatform. On an error reply the previous list
    /// stays. The index is not re-applied afterwards, so ProductId keeps its old value until
    /// ProductIdIndex is set again.
    /// </summary>
    [Category(MarketCategory)]
    [Sort(5)]
    public void GetIAPs()
    {
        GameSparksManager.Instance.GetMarketIAPs(NomadIAPs, x =>
        {
            if (!x.HasErrors)
            {
                var l = new List<string>();
                foreach (var item1 in x.Items)
                {
                    foreach (var item2 in item1.Value)
                    {
                        if (item2 is InAppMarketItem)
                        {
                            l.Add((item2 as InAppMarketItem).PurchaseId[IAPManager.CurrentPlatform]);
                        }
                    }

                }
                AvailablePoductsIdx = l.ToArray();
                AvailablePoducts = string.Join("\n", AvailablePoductsIdx);
                OnPropertyChanged("AvailablePoducts");
            }
        });
    }

    /// <summary>
    /// Starts as an empty array so the clamp in ProductIdIndex always has an array to read.
    /// </summary>
    private string[] AvailablePoductsIdx = new string[0];

    /// <summary>
    /// Plain newline-joined purchase ids with no numbers. The first line corresponds to
    /// ProductIdIndex 0.
    /// </summary>
    [Category(MarketCategory)]
    [Sort(10000)]
    public string AvailablePoducts
    {
        get;
        private set;
    }
    private const string playerCategory = "Player";
    private const string spawnCategory = "Player.EnemySpawner";


    /// <summary>
    /// Slot 1 of four enemy slots. A slot is sent only when its Spawn flag is set and neither its
    /// element nor its type is Unknown. Sort values 1-4, 11-14 and 21-24 list the flags first, then
    /// the elements, then the types.
    /// </summary>
    [Category(spawnCategory)]
    [Sort(1)]
    public bool Spawn_1 { get; set; }

    [Category(spawnCategory)]
    [Sort(11)]
    public EElementType Elem_1 { get; set; }

    [Category(spawnCategory)]
    [Sort(21)]
    public ERobotType Type_1 { get; set; }


    [Category(spawnCategory)]
    [Sort(2)]
    public bool Spawn_2 { get; set; }

    [Category(spawnCategory)]
    [Sort(12)]
    public EElementType Elem_2 { get; set; }

    [Category(spawnCategory)]
    [Sort(22)]
    public ERobotType Type_2 { get; set; }


    [Category(spawnCategory)]
    [Sort(3)]
    public bool Spawn_3 { get; set; }

    [Category(spawnCategory)]
    [Sort(13)]
    public EElementType Elem_3 { get; set; }

    [Category(spawnCategory)]
    [Sort(23)]
    public ERobotType Type_3 { get; set; }


    [Category(spawnCategory)]
    [Sort(4)]
    public bool Spawn_4 { get; set; }

    [Category(spawnCategory)]
    [Sort(14)]
    public EElementType Elem_4 { get; set; }

    [Category(spawnCategory)]
    [Sort(24)]
    public ERobotType Type_4 { get; set; }

    /// <summary>
    /// Each qualifying slot becomes an {element, type} entry with lowercased enum names. Slots are
    /// appended in order 1 to 4, so ticking slots 2 and 4 gives a two-entry list.
    /// </summary>
    [Category(spawnCategory)]
    [Sort(100)]
    public void SpawnEnemyTeam()
    {
        Vector2 loc = GPSManager.Instance.CurrentLocation;
        List<object> script_data = new List<object>();

        if (this.Spawn_1 && Elem_1 != EElementType.Unknown && Type_1 != ERobotType.Unknown)
        {
            script_data.Add(new Dictionary<string, object>() { { "element", this.Elem_1.ToString().ToLower() }, { "type", this.Type_1.ToString().ToLower() } });
        }
        if (this.Spawn_2 && Elem_2 != EElementType.Unknown && Type_2 != ERobotType.Unknown)
        {
            script_data.Add(new Dictionary<string, object>() { { "element", this.Elem_2.ToString().ToLower() }, { "type", this.Type_2.ToString().ToLower() } });
        }
        if (this.Spawn_3 && Elem_3 != EElementType.Unknown && Type_3 != ERobotType.Unknown)
        {
            script_data.Add(new Dictionary<string, object>() { { "element", this.Elem_3.ToString().ToLower() }, { "type", this.Type_3.ToString().ToLower() } });
        }
        if (this.Spawn_4 && Elem_4 != EElementType.Unknown && Type_4 != ERobotType.Unknown)
        {
            script_data.Add(new Dictionary<string, object>() { { "element", this.Elem_4.ToString().ToLower() }, { "type", this.Type_4.ToString().ToLower() } });
        }

        // The request goes out only if at least one slot qualified; otherwise an error is logged
        // and nothing is sent.
        if (script_data.Count > 0)
        {
            // The list is sent together with the current GPS location under "spawn_enemy".
            var data = new Dictionary<string, object>() { { "method", "spawn_enemy" }, { "location", new LocationData(loc.x, loc.y).ToDictionary() }, { "data", script_data } };
            
            CreatePlayerAction()
                .SetEventAttribute("data", new GSRequestData(data))
                .Send((x) =>
                {
                    PrintResponse(x);
                    var responseData = GetResponseData(x);
                    // Map objects are reloaded only on a true result, so new enemies appear
                    // without a separate map refresh.
                    if (responseData != null && responseData.GetBoolean("result", false))
                    {
                        MapObjectManager.Instance.UpdateMapObjects();
                    }
                });
        }
        else
        {
            Debug.LogError("Select to spawn at least one robot");
        }
    }
	
    private const string playerManagement = "Player.Management";
    private const string playerXP = "Player.Management.Expirience";

    /// <summary>
    /// Shared by SetPlayerXP and AddPlayerXP.
    /// </summary>
    [Category(playerXP)]
    [Sort(1)]
    public int PlayerXP { get; set; }

    /// <summary>
    /// Sends "set_xp" with lvlFree always true, unlike the robot SetXP, where AllowDelevel decides
    /// it. The reply is only logged, and the local profile is not refreshed here.
    /// </summary>
    [Category(playerXP)]
    [Sort(90)]
    public void SetPlayerXP()
    {
		
        var data = new Dictionary<string, object>()
        {
            { "method", "set_xp"},
            { "xp", this.PlayerXP },
			{ "lvlFree", true}
        };

        new LogEventRequest().SetEventKey(DebugPLayerEventKey).SetEventAttribute("action", "player").SetEventAttribute("data", new GSRequestData(data)).Send((x) =>
        {
            PrintResponse(x);
        });
    }

    [Category(playerXP)]
    [Sort(100)]
    public void AddPlayerXP()
    {
        var data = new Dictionary<string, object>()
            {
                { "method", "add_xp" },
                { "xp", this.PlayerXP }
            };

        new LogEventRequest().SetEventKey(DebugPLayerEventKey).SetEventAttribute("action", "player").SetEventAttribute("data", new GSRequestData(data)).Send((x) =>
        {
            PrintResponse(x);

        });
    }

    private const string playerSP = "Player.Management.SkillPoints";
    private const string playerCoop = "Player.Management.Coop";

    /// <summary>
    /// Pushes the current GPS position to the server through GameSparksManager, with no callback.
    /// </summary>
    [Category(playerManagement)]
    [Sort(100)]
    public void UpdateLocation()
    {
        Vector2 loc = GPSManager.Instance.CurrentLocation;
        GameSparksManager.Instance.UpdateLocation(loc.x, loc.y);
    }

    /// <summary>
    /// Sends "set_raid_base" with the current GPS position, converted by ToGSData. The reply goes
    /// to OnRaidBaseAction.
    /// </summary>
    [Category(playerCoop)]
    public void SetRaidBase()
    {
        Vector2 loc = GPSManager.Instance.CurrentLocation;

        var data = new Dictionary<string, object>()
        {
            { "method", "set_raid_base" },
            { "location", new LocationData(loc.x, loc.y).ToGSData() }
        };
        
        CreatePlayerAction().
            SetEventAttribute("data", new GSRequestData(data)).Send((x) =>
        {
            OnRaidBaseAction(x);
        });
    }

    /// <summary>
    /// Address passed by PwdRecovery to the recovery mail request, whose second callback argument
    /// is logged in yellow.
    /// </summary>
    [Category(playerManagement)]
    public string RecoveryMaill { get; set; }

    [Category(playerManagement)]
    public void PwdRecovery()
    {
        GameSparksManager.Instance.PwdRecovery_SendMail(RecoveryMaill, (x, y) => { Debug.Log("<color=yellow>[SRDebugger.PwdRecovery]</color> " + y); });
    }

    /// <summary>
    /// Starts an anonymous login with a single space as its string argument and logs the raw JSON
    /// reply.
    /// </summary>
    [Category(playerManagement)]
    public void DoDeviceLogin()
    {
        GameSparksManager.Instance.DoAnonymousLogin(" ", x =>
        {
            Debug.Log(x.JSONData);
        });
    }

    [Category(playerManagement)]
    public void DoLogout()
    {
        GameSparksManager.Instance.DoLogout();
    }
        
    /// <summary>
    /// Re-submits credentials using the password stored in PlayerPrefs under "StoredPwd", three
    /// nulls and a server-type profile icon. The local profile is refreshed afterwards, whatever
    /// the outcome.
    /// </summary>
    [Category(playerManagement)]
    public void RemoveAvatar()
    {
        GameSparksManager.Instance.ChangePlayerCreds(PlayerPrefs.GetString("StoredPwd"), null, null, null, new BasePlayerProfile.ProfileIcon(Talnotor.DataTemplates.ProfileIcon.EIconType.server), (a, b) =>
            {
                GameData.MyProfile.Update(null);
            });
    }

    /// <summary>
    /// Common start of every "player" request. Callers add the "data" attribute and send it.
    /// </summary>
    protected GameSparks.Api.Requests.LogEventRequest CreatePlayerAction()
    {
        return new GameSparks.Api.Requests.LogEventRequest().SetEventKey(DebugPLayerEventKey).SetEventAttribute("action", "player");
    }

    /// <summary>
    /// Parses the reply into HomeBaseData to log its position, then has MapObjectManager update the
    /// base position with false as the argument. A null payload only logs a red message.
    /// </summary>
    protected void OnRaidBaseAction(LogEventResponse rsp)
    {
        var data = GetResponseData(rsp);
        if (data != null)
        {
            var hbd = new HomeBaseData(data);
            Debug.Log(string.Format("<color=green>[Coop]</color> Base position: {0}", hbd.Position.ToString()));

            MapObjectManager.Instance.UpdateBasePosition(false);
        }
        else
        {
            Debug.Log(string.Format("<color=red>[Coop]</color> Data is null"));
        }
    }

    [Category(playerManagement)]
    public int GameWorld { get; set; }

    /// <summary>
    /// The world number is clamped to 1..6 before sending "jumpto", so 0 becomes 1 and 9 becomes 6.
    /// The raw JSON reply is logged.
    /// </summary>
    [Category(playerManagement)]
    public void ChangeGameWorld()
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        d["method"] = "jumpto";
        d["world"] = Mathf.Clamp(GameWorld, 1, 6);
        CreatePlayerAction().
            SetEventAttribute("data", new GSRequestData(d)).Send((x) =>
            {
                Debug.Log(x.JSONString);
            });
    }

    private const string qstCategory = "Quests. Management";
    public const string qstAction = "quest";

    private int qIndex;

    /// <summary>
    /// Reading this while the quest text is still null fills ActiveQuests from QuestManager's
    /// cached list, so ids show even without GetActiveQuests. The setter clamps against
    /// QuestManager.Instance.ActiveQuests: 5 with three quests gives 2. With no quests, Min(0, -1)
    /// gives -1, and QuestId becomes null.
    /// </summary>
    [Category(qstCategory)]
    public int QuestIndex
    {
        get
        {
            if (ActiveQuests == null)
            {
                this.OnQuestsListReceived(QuestManager.Instance.ActiveQuests);
            }
            return this.qIndex;
        }
        set
        {
            value = Math.Min(Math.Max(value, 0), QuestManager.Instance.ActiveQuests.Count - 1);
            this.qIndex = value;
            this.QuestId = qIndex < 0 ? null : QuestManager.Instance.ActiveQuests[qIndex].Id;
        }
    }

    [Category(qstCategory)]
    public string QuestId { get; set; }

    private string activeQuests;

    /// <summary>
    /// The private setter raises the change notice itself, so every assignment refreshes the panel.
    /// </summary>
    [Category(qstCategory)]
    public string ActiveQuests
    {
        get { return this.activeQuests; }
        private set
        {
            this.activeQuests = value;
            OnPropertyChanged("ActiveQuests");
        }
    }

    /// <summary>
    /// Asks QuestManager for the current list, and OnQuestsListReceived writes the ids one per
    /// line.
    /// </summary>
    [Category(qstCategory)]
    [Sort(1)]
    public void GetActiveQuests()
    {
        QuestManager.Instance.GetActiveQuests(this.OnQuestsListReceived);
    }

    [Category(qstCategory)]
    [Sort(2)]
    public void SendQuestNotification()
    {
    }

    /// <summary>
    /// Keeps the list order, so line n, counted from 0, is the quest that QuestIndex n selects.
    /// </summary>
    void OnQuestsListReceived(List<Quest> quests)
    {
        ActiveQuests = string.Join("\n", quests.Select(x => x.Id).ToArray());
    }

    /// <summary>
    /// Event key shared by every debug request in this class. Each request also carries an "action"
    /// attribute and a "method" field inside its data.
    /// </summary>
    public const string DebugPLayerEventKey = "DEBUG_PLAYER";

    private const string newRobotCategory = "Robots. New Robot";

    [Category(newRobotCategory)]
    [Sort(1)]
    public EElementType RobotElement { get; set; }

    [Category(newRobotCategory)]
    [Sort(1)]
    public ERobotType RobotType { get; set; }

    /// <summary>
    /// Bounded to 1..25 with step 1 by the nested range and increment attributes.
    /// </summary>
    [Category(newRobotCategory)]
    [SROptions.NumberRangeAttribute(1, 25)]
    [SROptions.Increment(1)]
    [Sort(2)]
    public int Level { get; set; }

    /// <summary>
    /// Bounded to -1..500 with step 10. At -1 the check in AddRobotOfSelectedElement leaves the
    /// charge field out of the request.
    /// </summary>
    [Category(newRobotCategory)]
    [SROptions.NumberRangeAttribute(-1, 500)]
    [SROptions.Increment(10)]
    [Sort(3)]
    public int Charge { get; set; }

    /// <summary>
    /// Sends "add_fake" with element and type as enum integers, not lowercased names as in
    /// SpawnEnemyTeam. It also sends a site object of player type with a null siteId. The reply is
    /// only logged.
    /// </summary>
    [Category(newRobotCategory)]
    [Sort(4)]
    public void AddRobotOfSelectedElement()
    {
        var siteData = new Dictionary<string, object>()
        {
            {"siteType", (int)ESiteType.Player},
            {"siteId", null }
        };

        var dataToSend = new GSRequestData();
        dataToSend.AddString("method", "add_fake");
        dataToSend.AddNumber("element", (int)RobotElement);
        dataToSend.AddNumber("type", (int)this.RobotType);
        dataToSend.AddObject("site", new GSData(siteData));

        if (Charge >= 0)
        {
            dataToSend.AddNumber("charge", Charge);
        }

        dataToSend.AddNumber("level", Level);

        new LogEventRequest().SetEventKey(DebugPLayerEventKey).SetEventAttribute("action", "robots").SetEventAttribute("data", dataToSend).Send((x) =>
        {
            PrintResponse(x);
        });
    }

    private const string robotsManagement = "Robots.Management";

    [Category(robotsManagement)]
    [Sort(3)]
    public string RobotsList { get; private set; }

    /// <summary>
    /// Requests a robot data update, then rebuilds the text from GetRobotsList. The first robot
    /// named Alpha gives "01. Alpha( 'id' )", with a newline after every line but the last. These
    /// 1-based numbers are what RobotIndex expects.
    /// </summary>
    [Category(robotsManagement)]
    [Sort(4)]
    public void RefreshLibrary()
    {
        GameData.Instance.UpdateRobotsData();
        GameData.Instance.GetRobotsList(x =>
        {

            RobotsList = String.Empty;
            for (int index = 0; index < x.Count; index++)
            {
                RobotsList += string.Format("{3:D2}. {0}( '{1}' ){2}", x[index].Name, x[index].Id, index != x.Count - 1 ? "\n" : String.Empty, index + 1);

            }
            OnPropertyChanged("RobotsList");
        });
    }

    private int robotIndex;

    /// <summary>
    /// Stores any value without clamping. GetRobotId maps 1 to the first robot and returns null for
    /// 0, for negatives or past the end, which clears RobotId.
    /// </summary>
    [Category(robotsManagement)]
    [Sort(1)]
    public int RobotIndex
    {
        get
        {
            return robotIndex;
        }
        set
        {
            robotIndex = value;
            RobotId = GetRobotId(robotIndex);
            OnPropertyChanged("RobotId");
        }
    }

    [Category(robotsManagement)]
    [Sort(2)]
    public string RobotId { get; set; }

    /// <summary>
    /// Sends "delete" for RobotId, then logs the reply and rebuilds RobotsList so the numbering
    /// covers the remaining robots. RobotIndex is not re-applied, so RobotId still holds the
    /// deleted id.
    /// </summary>
    [Category(robotsManagement)]
    [Sort(100)]
    public void DeleteRobot()
    {
        
        var data = new Dictionary<string, object>()
            {
                { "method", "delete" },
                { "robotId", this.RobotId }
            };

        new LogEventRequest().SetEventKey(DebugPLayerEventKey).SetEventAttribute("action", "robots").SetEventAttribute("data", new GSRequestData(data)).Send((x) =>
        {
            PrintResponse(x);
            RefreshLibrary();
        });
    }

    private const string skillsCategory = "Robots. Skills";
    private int skillIndex;

    /// <summary>
    /// Sorted skill ids from the last GetSkills call. SkillIndex counts over this list from 1.
    /// </summary>
    private List<string> skills = new List<string>();

    /// <summary>
    /// Uses 1-based numbering like RobotIndex. Out-of-range values give a null SkillId, and the
    /// value is stored unclamped.
    /// </summary>
    [Category(skillsCategory)]
    [Sort(3)]
    public int SkillIndex
    {
        get
        {
            return this.skillIndex;
        }
        set
        {
            this.skillIndex = value;
            SkillId = GetSkillid(skillIndex);
            OnPropertyChanged("SkillId");
        }
    }

    [Category(skillsCategory)]
    [Sort(4)]
    public string SkillId { get; set; }

    /// <summary>
    /// Upper bound comes from Constants.SKL_MAX_SKILL_LEVEL.
    /// </summary>
    [Category(skillsCategory)]
    [Sort(5)]
    [NumberRange(1, Constants.SKL_MAX_SKILL_LEVEL)]
    public int SkillLevel { get; set; }

    /// <summary>
    /// Combines the robot and skill selections with SkillLevel in one "give_skill" request.
    /// </summary>
    [Category(skillsCategory)]
    [Sort(6)]
    public void GiveSkill()
    {
        var data = new Dictionary<string, object>()
            {
                { "method", "give_skill" },
                { "robotId", this.RobotId },
                { "skillId", this.SkillId },
                { "skillLevel", this.SkillLevel }
            };

        new LogEventRequest().SetEventKey(DebugPLayerEventKey).SetEventAttribute("action", "robots").SetEventAttribute("data", new GSRequestData(data)).Send((x) =>
        {
            PrintResponse(x);
        });
    }

    /// <summary>
    /// Same as GiveSkill but without skillId, using "give_all_skills".
    /// </summary>
    [Category(skillsCategory)]
    [Sort(7)]
    public void GiveAllSkills()
    {
        var data = new Dictionary<string, object>()
            {
                { "method", "give_all_skills" },
                { "robotId", this.RobotId },
                { "skillLevel", this.SkillLevel }
            };

        new LogEventRequest().SetEventKey(DebugPLayerEventKey).SetEventAttribute("action", "robots").SetEventAttribute("data", new GSRequestData(data)).Send((x) =>
        {
            PrintResponse(x);
        });
    }

    private const string skillManagement = "Robots. Skill Management";

    [Category(skillManagement)]
    [Sort(1)]
    public string SkillsList { get; private set; }

    /// <summary>
    /// Requests every skill under the "skills" action. OnGetSkills builds the list.
    /// </summary>
    [Category(skillManagement)]
    [Sort(2)]
    public void GetSkills()
    {
        var data = new Dictionary<string, object>()
            {
                { "method", "get_all_skills" }
            };

        new LogEventRequest().SetEventKey(DebugPLayerEventKey).SetEventAttribute("action", "skills").SetEventAttribute("data", new GSRequestData(data)).Send(OnGetSkills);
    }
    /// <summary>
    /// Clears the list, SkillId and the text before reading the reply, so a failed reply leaves all
    /// three empty. The ids are sorted and written as "01.\t\tid" lines, with a newline before
    /// every line but the first. The numbers match SkillIndex.
    /// </summary>
    void OnGetSkills(LogEventResponse rsp)
    {
        skills.Clear();
        SkillId = string.Empty;
        SkillsList = string.Empty;
        var data = GetResponseData(rsp);
        if (data != null)
        {
            skills = data.GetGSDataList("result").Select(x => x.GetString("id")).ToList();
        }
        skills.Sort();
        for (int i = 0; i < skills.Count; i++)
        {
            SkillsList += string.Format("{0}{1:D2}.\t\t{2}", i == 0 ? string.Empty : "\n", i + 1, skills[i]);
        }
        OnPropertyChanged("SkillsList");
        OnPropertyChanged("SkillId");
    }

    private const string expCategory = "Robots.Experience";

    [Category(expCategory)]
    [Sort(1)]
    public int XP { get; set; }

    /// <summary>
    /// Sent as lvlFree by SetXP only.
    /// </summary>
    [Category(expCategory)]
    [Sort(2)]
    public bool AllowDelevel { get; set; }

    /// <summary>
    /// Sends nothing unless RobotId matches a robot in GameData.Instance.Robots. The reply's
    /// "result" object updates that same local robot's XP stats, so the change shows without a full
    /// reload.
    /// </summary>
    [Category(expCategory)]
    [Sort(3)]
    public void AddXP()
    {
        var data = new Dictionary<string, object>();

        var robot = GameData.Instance.Robots.Find(x=>x.Id == this.RobotId);

        if (robot != null)
        {
            data["method"] = "add_xp";
            data["robotId"] = this.RobotId;
            data["xp"] = this.XP;

            new LogEventRequest().SetEventKey(DebugPLayerEventKey).SetEventAttribute("action", "robots").SetEventAttribute("data", new GSRequestData(data)).Send((x) =>
            {
                PrintResponse(x);
                var responseData = GetResponseData(x);
                if (responseData != null)
                {
                    robot.UpdateXPStats(responseData.GetGSData("result"));
                }
            });
        }
    }

    /// <summary>
    /// Same flow as AddXP, but sends "set_xp" and passes AllowDelevel as lvlFree.
    /// </summary>
    [Category(expCategory)]
    [Sort(4)]
    public void SetXP()
    {
        var data = new Dictionary<string, object>();

        var robot = GameData.Instance.Robots.Find(x => x.Id == this.RobotId);

        if (robot != null)
        {
            data["method"] = "set_xp";
            data["robotId"] = this.RobotId;
            data["xp"] = this.XP;
            data["lvlFree"] = this.AllowDelevel;

            new LogEventRequest().SetEventKey(DebugPLayerEventKey).SetEventAttribute("action", "robots").SetEventAttribute("data", new GSRequestData(data)).Send((x) =>
            {
                PrintResponse(x);
                var responseData = GetResponseData(x);
                if (responseData != null)
                {
                    robot.UpdateXPStats(responseData.GetGSData("result"));
                }
            });
        }
    }

    /// <summary>
    /// Error replies go to LogError and all others to Log, with the full JSON in both cases.
    /// </summary>
    void PrintResponse(GSTypedResponse rsp)
    {
        if (rsp.HasErrors)
        {
            Debug.LogError(rsp.JSONString);
        }
        else
        {
            Debug.Log(rsp.JSONString);
        }
    }

    #region Tools

    /// <summary>
    /// Converts a 1-based panel number into an index, so 1 gives Robots[0]. A null list or an
    /// out-of-range number gives null.
    /// </summary>
    string GetRobotId(int index)
    {
        var l = GameData.Instance.Robots;
        if (l != null && index > 0 && index <= l.Count)
        {
            return l[index - 1].Id;
        }
        return null;
    }
    /// <summary>
    /// Same 1-based mapping over the sorted skills list.
    /// </summary>
    string GetSkillid(int index)
    {
        if (skills != null && skills.Count > 0 && index > 0 && index <= skills.Count)
        {
            return skills[index - 1];
        }
        return null;
    }

    /// <summary>
    /// Follows ScriptData, then "response", then "data". It returns null when ScriptData or
    /// "response" is absent, which is why every caller checks for null.
    /// </summary>
    private GSData GetResponseData(LogEventResponse rsp)
    {
        var transactionData = rsp.ScriptData != null ? rsp.ScriptData.GetGSData("response") : null;

        if (transactionData != null)
        {
            return transactionData.GetGSData("data");
        }

        return null;
    }
    #endregion

    private const string ServicingOptionsCat = "Service";

    /// <summary>
    /// Logs "valid" in green or "invalid" in red, followed by the returned message or "No message"
    /// when it is null.
    /// </summary>
    [Category(ServicingOptionsCat)]
    public void CheckAppVersion()
    {
        GameSparksManager.CheckVersion((x, y) =>
        {
            Debug.Log(string.Format("<color={0}>Version is {1}</color> {2}", x ? "green" : "red", x ? "valid" : "invalid", y == null ? "No message" : y.ToString()));
        });
    }



    #region Cheats

    /// <summary>
    /// Reads and writes Cheat.Instance directly, so the panel always reflects the shared cheat
    /// state.
    /// </summary>
    [Category("Cheats")]
    public bool IsCheatMode
    {
        get
        {
            return Cheat.Instance.IsCheatMode;
        }
        set
        {
           Cheat.Instance.IsCheatMode = value;
            OnPropertyChanged("IsCheatMode");
        }
    }
    /// <summary>
    /// Opens the cheat screen only in cheat mode and only while the active scene is named
    /// "WorldScene"; otherwise it does nothing.
    /// </summary>
    [Category("Cheats")]
    public void ShowCheatMap()
    {
        if (Cheat.Instance.IsCheatMode)
        {
            if (SceneManager.GetActiveScene().name == "WorldScene")
            {
                ScreensManager.ShowScreen(EScreenType.CheatScreen, true);
            }
        }
        
    }

    #endregion Cheats

    #region Station

    /// <summary>
    /// Robot id used by GetChargePrice, ChargeRobots and UpgradeRobot. It can be replaced through
    /// TestRobotId.
    /// </summary>
    string testRobotId = "5922f12b23791d04e4b9a282";
    [Category("Input")]
    public string TestRobotId
    {
        get
        {
            return this.testRobotId;
        }
        set
        {
            this.testRobotId = value;
        }
    }

    /// <summary>
    /// Sent by its enum name as a one-element list to GetUpgradePrice and UpgradeRobot.
    /// </summary>
    private EUpgradeType testUpgradeId = EUpgradeType.def;

    [Category("Input")]
    public EUpgradeType TestUpgradeId
    {
        get
        {
            return this.testUpgradeId;
        }
        set
        {
            this.testUpgradeId = value;
        }
    }



    /// <summary>
    /// Logs the slot count returned by the station.
    /// </summary>
    [Category("Station")]
    public void GetSlots()
    {
       GameSparksManager.Instance.StationGetSlotsCount((obj) => {
            Debug.Log("Got slots:" + obj.Slots);
        });
    }

    [Category("Station")]
    public void GetChargePrice()
    {
       List<string> rids = new List<string>(){testRobotId};
        GameSparksManager.Instance.StationGetPrice(rids, (obj) => {
            return;
        });

    }

    /// <summary>
    /// Charges testRobotId, paying with the currency selected in Currency.
    /// </summary>
    [Category("Station")]
    public void ChargeRobots()
    {
       List<string> rids = new List<string>(){testRobotId};
        GameSparksManager.Instance.StationChargeRobots(rids,this.Currency, (obj) => {
            return;
        });

    }

    [Category("Station")]
    public ECurrencyType Currency
    {
        get;
        set;
    }

    #endregion Station


    #region Factory
    /// <summary>
    /// Logs one line per upgrade across all groups: id, name, duration, then each price's key and
    /// value.
    /// </summary>
    [Category("Factory")]
    public void GetUpgrades()
    {
       GameSparksManager.Instance.FactoryGetUpgrades((rsp) => { 
            foreach (var upgrades in rsp.Upgrades.Values)
            {
                foreach (var upgrade in upgrades.Values)
                {
                    string line = upgrade.Id.ToString() + " ";
                    line += upgrade.Name.ToString() + " ";
                    line += upgrade.Duration.ToString() + " ";
                    foreach (var price in upgrade.Prices)
                    {
                        line += price.Key.ToString() + " " + price.Value.ToString() + " ";
                    }
                    Debug.Log("DBG: " + line);
                }
            }
        });
    }

    /// <summary>
    /// Requests the price of testUpgradeId with EUpgradeTarget.Unknown as the target.
    /// </summary>
    [Category("Factory")]
    public void GetUpgradePrice()
    {
       List<string> ids = new List<string>(){testUpgradeId.ToString()};
        GameSparksManager.Instance.FactoryGetPrice(ids, EUpgradeTarget.Unknown,(obj) => 
        {

        });
    }

    /// <summary>
    /// Requests upgrade testUpgradeId for robot testRobotId.
    /// </summary>
    [Category("Factory")]
    public void UpgradeRobot()
    {
       List<string> ids = new List<string>(){testUpgradeId.ToString()};
        GameSparksManager.Instance.FactoryUpgradeRobot(testRobotId, ids, (obj) => 
        {


        });
    }

    /// <summary>
    /// Logs the method name, then for each robot its id, its in-progress upgrades and its finished
    /// upgrades, all as warnings.
    /// </summary>
    [Category("Factory")]
    public void ShowProgress()
    {
        Debug.LogWarning(MethodInfo.GetCurrentMethod().Name);

        GameSparksManager.Instance.GetRobotsList( x => {
            foreach (var item in x.GetRobotsList())
            {
                Debug.LogWarning(item.Id);
                Debug.LogWarning("InProgress");

                foreach (var uitem in item.Upgrades.InProgress)
                {
                    Debug.LogWarning(uitem.Id.ToString() + " " + uitem.Name.ToString() + " ");
                }

                Debug.LogWarning("Finished");
                foreach (var uitem in item.Upgrades.Finished)
                {
                    Debug.LogWarning(uitem.Id.ToString() + " " + uitem.Name.ToString() + " ");
                }

            }
        });
    
    }
    #endregion Factory

    #region ScreenManager

    /// <summary>
    /// Screen used by both ShowScreen and RemoveScreen.
    /// </summary>
    private EScreenType screenType;

    [Category("ScreenManager")]
    public EScreenType ScreenType
    {
        get
        {
            return this.screenType;
        }
        set
        {
            this.screenType = value;
        }
    }

    /// <summary>
    /// Passed as the second argument of ScreensManager.RemoveScreen.
    /// </summary>
    private bool destroy;

    [Category("ScreenManager")]
    public bool Destroy
    {
        get
        {
            return this.destroy;
        }
        set
        {
            this.destroy = value;
        }
    }

    [Category("ScreenManager")]
    public void ShowScreen()
    {
        ScreensManager.ShowScreen(this.screenType);
    }

    [Category("ScreenManager")]
    public void RemoveScreen()
    {
        ScreensManager.RemoveScreen(this.screenType, this.destroy);
    }

    #endregion ScreenManager

    #region Singleton
    /// <summary>
    /// Created once at type initialization. Current always returns this instance, so panel values
    /// and event listeners persist for the whole run.
    /// </summary>
    static readonly SROptions _current = new SROptions();
    public static SROptions Current
    {
        get
        {
            return _current;
        }
    }
	
    public event SROptionsPropertyChanged PropertyChanged;

    /// <summary>
    /// Raises the event only when a listener is attached. The name strings passed in must match the
    /// property names exactly for the right field to refresh.
    /// </summary>
    public void OnPropertyChanged (string propertyName)
    {
        if( PropertyChanged != null )
        {
            PropertyChanged (this, propertyName);
        }
    }
    #endregion Singleton

    #region Attributes

    //Validates a number between the two provided valued (inclusively)

    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : System.Attribute
    {
        public readonly double Max;

        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            this.Min = min;
            this.Max = max;
        }
    }

    //How much the increment/decrement buttons should add/subtract
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class IncrementAttribute : System.Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            this.Increment = increment;
        }
    }

    /// <summary>
    /// Carries an integer priority. This class uses small values for inputs, values in the
    /// thousands for list actions and 10000 for read-only list text.
    /// </summary>
    [System.AttributeUsage(
        System.AttributeTargets.Property | System.AttributeTargets.Method)]
    public sealed class SortAttribute : System.Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            this.SortPriority = priority;
        }
    }

    // Changes the display name of the specified method to name.
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Method)]
    public sealed class DisplayNameAttribute : System.Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            this.Name = name;
        }
    }

    #endregion
}
