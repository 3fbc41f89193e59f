/*
 * Gathers shared string keys and tuning numbers in one static class: tile request and cache
 * formats, Player Prefs key names, server command and message names, JSON field names, map object
 * and scene names, UI limits and regular expressions. Every member except UI_CHAT_RADIUS_OPTIONS
 * is a compile-time constant, so its value is copied into each place that uses it, and a change
 * takes effect only once that code is recompiled. Only the values exist at run time, and several
 * members share one value, so a comparison against those members cannot tell them apart.
 */
using System.Collections.Generic;

/// <summary>
/// NOTE: Use string "" instead of null for operator "==" for Json fields!!
/// IMPORTANT: Do not use GS_DATA, GS_ERROR or GS_RESPONSE
/// </summary>
public static class Constants
{
	//Tms data
	public const string TMS_REQUEST_TEMPLATE = "https://tile.nextzen.org/tilezen/vector/v1/{0}/{1}/{2}/{3}.{4}?api_key=YOUR_API_KEY&token={5}&userid={6}";
	public const string TMS_PROJECT_KEY = "YOUR_PROJECT_KEY";
	/// <summary>
	/// Format string with one placeholder: string.Format(TMS_CACHE_PATH, "12") gives
	/// "CachedTileData/12/", and the trailing slash lets a file name be appended directly.
	/// </summary>
	public const string TMS_CACHE_PATH = "CachedTileData/{0}/";


	/// <summary>
	/// Player Prefs
	/// </summary>
	public const string PPF_USE_AUTOLOGIN = "UseAutoLogin";
	/// <summary>
	/// Along with PPF_USE_AUTOLOGIN above, these are the names under the Player Prefs heading;
	/// Unity's PlayerPrefs finds a value only by its exact, case-sensitive key, so changing one of
	/// these strings leaves data saved under the old key unreachable.
	/// </summary>
	public const string PPF_STORED_LOGIN = "StoredLogin";
	public const string PPF_STORED_PWD = "StoredPwd";
	public const string PPF_FB_IS_LOGGED_IN = "IsLoggedIn";
	public const string PPF_FB_TOKEN = "CurrentAccessToken";
	public const string PPF_FAST_STORED_LOGIN = "StoredFastLogin";
	/// <summary>
	/// Some keys here are lower case ("locale", "profileIcons", "sfx", "music") while others are
	/// PascalCase; each must be used exactly as written.
	/// </summary>
	public const string PPF_SELECTED_LOCALE = "locale";
	public const string PPF_SERVER_PROFILE_ICONS = "profileIcons";
	public const string PPF_IS_GUEST = "IsGuest";
	public const string PPF_FIRST_TIME = "FirstTime";
	public const string PPF_ENABLED_NAVIGATOR = "NavigatorEnabled";
	public const string PPF_SFX = "sfx";
	public const string PPF_MUSIC = "music";
	public const string PPF_FAST_REGISTRATION_FINISHED = "FastRegFinished";
	public const string PPF_SHOULD_LOGOUT = "ShouldLogout";

	/// <summary>
	/// GS constants
	/// </summary>
	public const string GS_NEW_AVATAR = "NEW_AVATAR";
	/// <summary>
	/// Command names in this block are upper-case strings whose values need not match the member
	/// names; GS_CATCH_FIRST_ROBOT, for example, holds "TUTOR_CATCH_ROBOT". Anything reading these
	/// values sees only the string, so search by value when tracing where a command is handled.
	/// </summary>
	public const string GS_GET_AVATAR = "GET_AVATAR";

	public const string GS_SAVE_BASE_POSITION = "SAVE_BASE_POSITION";
	public const string GS_GET_BASE_LOCATION = "GET_BASE_LOCATION";
	public const string GS_GET_NEAREST_POINTS = "GET_NEAREST_POINTS";

	public const string GS_COLLECT_RESOURCE = "COLLECT_RESOURCE";
	public const string GS_COLLECT_ITEM = "COLLECT_ITEM";

	public const string GS_GET_TILES_FOR_REGION = "GET_TILES_FOR_REGION";
	public const string GS_GET_SHOP_ITEMS = "GET_SHOP_ITEMS";


	public const string GS_GET_PORTAL_REQUIREMENTS = "GET_PORTAL_REQUIREMENTS";
	public const string GS_ACTIVATE_PORTAL = "ACTIVATE_PORTAL";

	public const string GS_GET_ALL_ROBOTS = "GET_ALL_ROBOTS";
	public const string GS_INSTALL_ITEM_IN_ROBOT = "INSTALL_ITEM_IN_ROBOT";
	public const string GS_REMOVE_ITEM_FROM_ROBOT = "REMOVE_ITEM_FROM_ROBOT";
	public const string GS_MOVE_ROBOT_TO = "MOVE_ROBOT_TO";
	public const string GS_STATION_GET_SLOTS_COUNT = "STATION_GET_SLOTS_COUNT";
	public const string GS_STATION_GET_PRICE = "STATION_GET_PRICE";
	public const string GS_STATION_CHARGE_ROBOTS ="STATION_CHARGE_ROBOTS";

	public const string GS_FACTORY_GET_UPGRADES = "FACTORY_GET_UPGRADES";
	public const string GS_FACTORY_GET_PRICE = "FACTORY_GET_PRICE";
	public const string GS_FACTORY_UPGRADE_ROBOT = "FACTORY_UPGRADE_ROBOT";
	public const string GS_FACTORY_UPGRADE_ITEM = "FACTORY_UPGRADE_ITEM";
	public const string GS_FACTORY_UPGRADE_PLAYER = "FACTORY_UPGRADE_PLAYER";
	public const string GS_FACTORY_END_UPGRADE_ITEM = "FACTORY_END_UPGRADE_ITEM";
	public const string GS_FACTORY_END_UPGRADE_ROBOT = "FACTORY_END_UPGRADE_ROBOT";
	public const string GS_SELL_ROBOT = "SELL_ROBOT";
	public const string GS_CREATE_ROBOT = "CREATE_ROBOT";
	public const string GS_GET_NEED_PARTS_FOR_ROBOT = "GET_NEED_PARTS_FOR_ROBOT";

	public const string GS_GET_ENEMY_ROBOTS = "GET_ENEMY_ROBOTS";

	public const string GS_PLAYER_UPDATE_LOCATION = "PLAYER_UPDATE_LOCATION";
	public const string GS_PLAYER_GET_FRIENDS = "PLAYER_GET_FRIENDS";
	public const string GS_PLAYER_CHECK_DISPLAYNAME = "PLAYER_CHECK_DISPLAYNAME";
	public const string GS_PLAYER_CHANGE_CREDS = "PLAYER_CHANGE_CREDS";

	public const string GS_COOP_CREATE_SQUAD = "COOP_CREATE_SQUAD";
	public const string GS_COOP_ACCEPT_INVITATION = "COOP_ACCEPT_INVITATION";
	public const string GS_COOP_DECLINE_INVITATION = "COOP_DECLINE_INVITATION";
	public const string GS_COOP_LEAVE_SQUAD = "COOP_LEAVE_SQUAD";
	public const string GS_COOP_GET_SQUAD_DATA = "COOP_GET_SQUAD_DATA";
	public const string GS_COOP_SET_BASE_POSITION = "COOP_SET_BASE_POSITION";

	public const string GS_SET_PLAYER_SPECIALITY = "SET_PLAYER_SPECIALITY";
	public const string GS_ROBOT_SET_NAME = "ROBOT_SET_NAME";


	public const string GS_CHAT_SEND_MESSAGE = "CHAT_SEND_MESSAGE";
	/// <summary>
	/// GS_GET_GLOBAL_CHAT_LOG, GS_GET_PRIVATE_CHAT_LOG and GS_GET_COMBAT_CHAT_LOG all hold
	/// "CHAT_GET_LOG". A string equal to any one of them equals all three, so this value alone
	/// cannot say which log is meant.
	/// </summary>
	public const string GS_GET_GLOBAL_CHAT_LOG = "CHAT_GET_LOG";
	public const string GS_GET_PRIVATE_CHAT_LOG = "CHAT_GET_LOG";
	public const string GS_GET_COMBAT_CHAT_LOG = "CHAT_GET_LOG";
	public const string GS_FIND_PLAYER = "FIND_PLAYER";

	public const string GS_BAN_LIST = "BAN_LIST";
	public const string GS_BAN_CHAT = "BAN_CHAT";
	public const string GS_UNBAN_CHAT = "UNBAN_CHAT";

	/// <summary>
	/// Friend command values all start with "FRIEND_" but differ in wording from their member
	/// names: GS_BLACKLIST is "FRIEND_ADD_BLACKLIST" and GS_WHITELIST is "FRIEND_REM_BLACKLIST".
	/// The value, not the name, decides which operation is named.
	/// </summary>
	public const string GS_GET_FRIEND_LIST = "FRIEND_GET_LIST";
	public const string GS_BLACKLIST = "FRIEND_ADD_BLACKLIST";
	public const string GS_WHITELIST = "FRIEND_REM_BLACKLIST";
	public const string GS_GET_BLACKLIST = "FRIEND_GET_BLACKLIST";
	public const string GS_ADD_FRIEND = "FRIEND_OFFER_FRIENDSHIP";
	public const string GS_ACCEPT_FRIEND_REQUEST = "FRIEND_ACCEPT_FRIENDSHIP";
	public const string GS_DECLINE_FRINED_REQUEST = "FRIEND_DECLINE_FRIENDSHIP";
	public const string GS_FRIEND_REMOVE = "FRIEND_REMOVE";


	public const string GS_GET_PLAYER_INFO = "GET_PLAYER_INFO";
	public const string GS_GET_PLAYERS_INFO = "GET_PLAYERS_INFO";

	public const string GS_PRECOMBAT_INVITE = "PRECOMBAT_INVITE";
	public const string GS_PRECOMBAT_INVITE_ANSWER = "PRECOMBAT_INVITE_ANSWER";
	public const string GS_CREATE_PVP_BATTLE = "CREATE_PVP_BATTLE";
	public const string GS_DEBUG_PLAYER = "DEBUG_PLAYER";

	/// <summary>
	/// The value is "ROBOT_GET_SKILLTREE", with no underscore between SKILL and TREE, unlike the
	/// member name.
	/// </summary>
	public const string GS_ROBOT_GET_SKILL_TREE = "ROBOT_GET_SKILLTREE";

	public const string GS_PUSH_TOGGLE = "PUSH_TOGGLE";

	public const string GS_ROBOT_GET_XP_STATS = "ROBOT_GET_XP_STATS";

	public const string GS_ROBOT_UPGRADE_SKILL = "ROBOT_UPGRADE_SKILL";

	public const string GS_ROBOT_GET_SKILLS = "ROBOT_GET_SKILLS";

	public const string GS_GET_ACTIVE_QUESTS = "QUEST_GET_ACTIVE_QUESTS";

	public const string GS_LOCALIZATION_CHECK = "LOCALIZATION_CHECK";

	public const string GS_MARKET_GET_IAPS = "MARKET_GET_IAPS";
	public const string GS_BUY_MARKET_ITEM = "BUY_MARKET_ITEM";
	public const string GS_PLAYER_ADD_MAIL = "PLAYER_ADD_MAIL";
	public const string GS_PLAYER_GET_ICONS = "PLAYER_GET_ICONS";
	public const string GS_PLAYER_CHECK_BALANCE = "PLAYER_CHECK_BALANCE";
	public const string GS_ZEN_GET_TOKEN = "ZEN_GET_TOKEN";

	public const string GS_VERSION_CHECK = "VERSION_CHECK";
	public const string GS_CATCH_FIRST_ROBOT = "TUTOR_CATCH_ROBOT";

	/// <summary>
	/// Every value from here to GS_LOCALIZATION_UPDATED_MESSAGE ends in "_MESSAGE".
	/// GS_QUEST_FINISHED_MESSAGE holds "QUEST_DONE_MESSAGE", so its value again differs from its
	/// name.
	/// </summary>
	public const string GS_PRIVATE_MESSAGE = "CHAT_PRIVATE_MESSAGE";
	public const string GS_COMBAT_MESSAGE = "CHAT_COMBAT_MESSAGE";
	public const string GS_FRIEND_REQUEST_MESSAGE = "FRIEND_REQUEST_MESSAGE";
	public const string GS_FRIEND_ACCEPTED_MESSAGE = "FRIEND_ACCEPTED_MESSAGE";
	public const string GS_FRIEND_REMOVED_MESSAGE = "FRIEND_REMOVED_MESSAGE";

	public const string GS_PRECOMBAT_INVITATION_MESSAGE = "PRECOMBAT_INVITATION_MESSAGE";
	public const string GS_PRECOMBAT_TEAM_CHANGE_MESSAGE = "PRECOMBAT_TEAM_CHANGE_MESSAGE";
	public const string GS_PRECOMBAT_INVITE_DECLINED_MESSAGE = "PRECOMBAT_INVITE_DECLINED_MESSAGE";
	public const string GS_PRECOMBAT_INVITE_ACCEPTED_MESSAGE = "PRECOMBAT_INVITE_ACCEPTED_MESSAGE";

	public const string GS_QUEST_ADDED_MESSAGE = "QUEST_ADDED_MESSAGE";
	public const string GS_QUEST_UPDATED_MESSAGE = "QUEST_UPDATED_MESSAGE";
	public const string GS_QUEST_FINISHED_MESSAGE = "QUEST_DONE_MESSAGE";

	public const string GS_LOCALIZATION_UPDATED_MESSAGE = "LOCALIZATION_UPDATED_MESSAGE";

	/// <summary>
	/// Used in GS json dictionary and for comparison purpose
	/// </summary>
	public const string GS_ID = "id";
	/// <summary>
	/// GS_ID ("id"), GS__ID ("_id") and GS_OID ("$oid") are three distinct keys. JSON keys match
	/// only character for character, so looking up "id" never finds a field stored as "_id".
	/// </summary>
	public const string GS__ID = "_id";
	public const string GS_OID = "$oid";
	public const string GS_AVATAR_ID = "avatarId";
	public const string GS_AVATAR = "avatar";
	public const string GS_BASE_POSITION = "basePosition";
	public const string GS_BASE_RADIUS = "baseRadius";
	public const string GS_BASE = "base";
	public const string GS_X = "x";
	public const string GS_Y = "y";
	public const string GS_NEAREST_POINTS = "nearestPoints";
	public const string GS_LOCATION = "location";
	public const string GS_COORDINATES = "coordinates";
	public const string GS_NAME = "name";
	/// <summary>
	/// Unlike the camelCase keys around it, this value uses an underscore; "pwr_type" and
	/// "earn_currency" further down do the same.
	/// </summary>
	public const string GS_GUN_NAME = "gun_name";
	public const string GS_NOMAD_MARKET = "nomadMarket";
	public const string GS_DISPLAY_NAME = "displayName";
	public const string GS_PROFILE_PIC = "profilePic";
	
	
	public const string GS_TYPE = "type";
	public const string GS_AMOUNT = "amount";
	/// <summary>
	/// "isActive" here and "active" (GS_ACTIVE) further down are separate keys.
	/// </summary>
	public const string GS_IS_ACTIVE = "isActive";
	public const string GS_VALUE = "value";
	public const string GS_FORMULA = "formula";
	public const string GS_SENDER = "sender";
	public const string GS_DURATION = "duration";
	public const string GS_DATE = "date";
	public const string GS_DATE_BEGIN = "dateBegin";
	public const string GS_DATE_END = "dateEnd";
	
	public const string GS_RES_TYPE = "resType";
	
	public const string GS_SUB_TYPE = "subType";
	public const string GS_ITEM_ID = "itemId";
	public const string GS_REALITEM_ID = "realItemId";
	
	public const string GS_TILE_ID = "tileId";
	public const string GS_OBJECT_ID = "objectId";
	public const string GS_RESOURCE_ID = "resourceId";
	public const string GS_COLLECTED = "collected";
	public const string GS_RESPAWN_TIME = "respawnTime";
	
	public const string GS_RESPONSE = "response";
	public const string GS_TILES_INFO = "tilesInfo";

	public const string GS_COUNT = "count";
	public const string GS_DAILY_RESOURCES = "dailyResources";
	/// <summary>
	/// G_INVALID_ID is the string "0", not a number, so an id is checked against it with a string
	/// comparison; an empty id string does not equal it.
	/// </summary>
	public const string G_INVALID_ID = "0";

	public const string GS_PRICE = "price";
	public const string GS_KEY = "key";
	public const string GS_TIER = "tier";
	public const string GS_LEFT_DOWN = "leftDown";
	public const string GS_RIGHT_TOP = "rightTop";

	public const string GS_OBJECTS = "objects";

	public const string GS_ITEMS = "items";

	public const string GS_ACTIVATION_DATE = "activationDate";
	public const string GS_PROFILE_LEVEL = "profileLevel";
	public const string GS_PRIVATE_DATA = "privateData";

	public const string GS_ROBOT = "robot";
	
	public const string GS_IS_RUNNING = "isRunning";
	public const string GS_GAME_LEVEL = "gameLevel";
	public const string GS_FINISHED = "finished";
	public const string GS_IN_PROGRESS = "inProgress";
	public const string GS_ROBOTS = "robots";
	public const string GS_ATTACKED_ROBOTS = "attackedRobots";
	public const string GS_ROBOTS_LIST = "robotsList"; // the list of robots from getRobotUpgrade
	public const string GS_UPGRADES = "upgrades";
	public const string GS_UPGRADES_LIST = "upgradeList"; // list of upgrades from getRobotUpgrade
	/// <summary>
	/// This holds "type", the same value as GS_TYPE, so both members read the same field.
	/// </summary>
	public const string GS_UPGRADE_TYPE = "type";

	public const string GS_USER_ID = "userId";
	public const string GS_SITE = "site";
	public const string GS_SITE_TYPE = "siteType";
	public const string GS_SITE_ID = "siteId";
	public const string GS_ELEMENT = "element";
	public const string GS_ROBOT_TYPE = "robotType";

	public const string GS_TEMPLATE = "template";
	public const string GS_MODS = "mods";
	public const string GS_MOD_ID = "modId";
	public const string GS_MOD_IDS = "modIds";
	public const string GS_WEAPON = "weapon";
	public const string GS_WEAPON_ID = "weaponId";
	public const string GS_POWERUP = "powerUp";
	public const string GS_PWR_TYPE = "pwr_type";

	public const string GS_RARITY = "rarity";
	public const string GS_INSTANTS = "instants";
	public const string GS_SKILL_TREE = "skillTree";
	public const string GS_CHARGE = "charge";
	public const string GS_MAX_CHARGE = "maxCharge";
	public const string GS_STUN_CHANCE = "stunChance";
	public const string GS_MINER = "miner";
	public const string GS_ADD_SLOT = "addSlot";

	public const string GS_ROBOT_ID = "robotId";
	public const string GS_STATION_ID = "stationId";
	public const string GS_UPDATE_ID = "updateId";
	public const string GS_SUCCESS = "success";
	public const string GS_ITEM_TYPE = "itemType";
	/// <summary>
	/// "level", "gameLevel" (GS_GAME_LEVEL) and "profileLevel" (GS_PROFILE_LEVEL) are separate
	/// keys; a lookup for one never returns the others.
	/// </summary>
	public const string GS_LEVEL = "level";
	public const string GS_VG_TYPE = "vgType";

	public const string GS_WINNERS = "winners";
	public const string GS_PLAYERS = "players";
	public const string GS_SCORE = "score";

	public const string GS_CAUGHT_ROBOT = "caughtRobot";

	/// <summary>
	/// Several keys come in singular and plural pairs that differ only by a trailing "s":
	/// "action"/"actions", "skill"/"skills", "effect"/"effects", "target"/"targets" and
	/// "skillId"/"skillIds". Each pair names two different fields.
	/// </summary>
	public const string GS_ACTIONS = "actions";
	public const string GS_ACTION = "action";
	public const string GS_EARN_CURRENCY = "earn_currency";
	public const string GS_TEAM_ID = "teamId";
	public const string GS_PEER_ID = "peerId";
	public const string GS_ATTACK = "attack";
	public const string GS_DEFENCE = "defence";
	public const string GS_DEFENCE_VALUE = "defenceValue";
	public const string GS_DMG_WEAPON = "dmgWeapon";
	public const string GS_DMG_ROBOT = "dmgRobot";
	public const string GS_SKILL = "skill";
	public const string GS_SKILLS = "skills";
	public const string GS_BUFFS = "buffs";
	public const string GS_IS_BUFF = "isBuff";
	public const string GS_SL = "sl";
	public const string GS_TIMINGS = "timings";
	public const string GS_CD = "cd";
	public const string GS_EFFECT = "effect";
	public const string GS_EFFECTS = "effects";
	public const string GS_LASTS = "lasts";
	public const string GS_N_TIMES = "nTimes";
	/// <summary>
	/// "chc" and "chcBuff" are separate keys, and so are GS_BUFFS ("buffs") and GS_IS_BUFF
	/// ("isBuff").
	/// </summary>
	public const string GS_CHC = "chc";
	public const string GS_CHC_BUFF = "chcBuff";
	public const string GS_VALUES = "values";
	public const string GS_TARGET = "target";
	public const string GS_TARGETS = "targets";
	public const string GS_SKILL_ID = "skillId";
	public const string GS_SKILL_IDS = "skillIds";
	public const string GS_STEAL_SKILL_IDS = "stealSkillIds";
	public const string GS_INS_BLOCK = "insBlock";
	public const string GS_TIME_NEXT_TURN = "timeNextTurn";
	/// <summary>
	/// "calc", "calcValues" and "calcValuesTotal" are three distinct keys; sharing a prefix does
	/// not make one match another.
	/// </summary>
	public const string GS_CALC = "calc";
	public const string GS_CALC_VALUES = "calcValues";
	public const string GS_CALC_VALUES_TOTAL = "calcValuesTotal";
	public const string GS_CUR_ROBOT = "curRobot";

	public const string GS_COUNT_ATK = "countAtk";
	public const string GS_COUNT_ASS = "countAss";
	public const string GS_COUNT_SPL = "countSpl";

	public const string GS_LOCK_NO_TARGETS = "lockNoTargets";
	public const string GS_RESOURCES_FOR_FLEE = "resourcesForFlee";

	public const string GS_CURRENCY_TYPE = "currencyType";
	public const string GS_CURRENCY = "currency";

	public const string GS_TIME = "time";
	/// <summary>
	/// The existing note warns against GS_DATA, and FB_DATA further down holds the same "data"
	/// value.
	/// </summary>
	public const string GS_DATA = "data";
	public const string GS_SERVER_TIME = "serverTime";
	public const string GS_ONLINE = "online";
	public const string GS_INVITER = "inviter";
	public const string GS_ON_FACTORY = "onFactory";
	public const string GS_MESSAGE = "message";

	public const string GS_SESSION_ID = "sessionId";

	public const string GS_RADIUS = "radius";

	public const string GS_RECEIVER = "receiver";
	/// <summary>
	/// Unlike the camelCase keys around it, this value is upper case ("FRIEND_REQUEST_ID"), and
	/// keys are case-sensitive.
	/// </summary>
	public const string GS_FRIEND_REQUEST_ID = "FRIEND_REQUEST_ID";

	public const string GS_SENDER_ID = "senderId";
	public const string GS_REQUEST_ID = "requestId";
	public const string GS_MODE = "mode";
	public const string GS_PLAYER = "player";
	public const string GS_IS_READY = "isReady";
	public const string GS_SLOT_ID = "slotId";
	public const string GS_SLOTS_COUNT = "slotsCount";
	public const string GS_PUSH_NOTIFICATIONS = "pushNotifications";
	public const string GS_BATTLES = "battles";
	public const string GS_WON = "won";
	/// <summary>
	/// GS_LOST holds "lose" while GS_WON holds "won", so the two values do not follow the same verb
	/// form.
	/// </summary>
	public const string GS_LOST = "lose";
	public const string GS_SPECIALITY = "speciality";
	public const string GS_AUXILIARY = "auxiliary";
	public const string GS_SKILL_TYPE = "skillType";
	public const string GS_MIN_LVL = "minLvl";
	public const string GS_STATE = "state";
	public const string GS_STATS = "stats";
	public const string GS_REQUIRES = "requires";
	public const string GS_XP = "xp";
	public const string GS_SP = "sp";
	public const string GS_XP_NEXT = "xpNext";
	public const string GS_XP_PREV = "xpPrev";
	public const string GS_LVL_UP = "lvlUp";
	/// <summary>
	/// "xp", "xpNext", "xpPrev" and "xpStats" are four distinct keys, and GS_LVL_UP ("lvlUp") is a
	/// fifth.
	/// </summary>
	public const string GS_XP_STATS = "xpStats";

	public const string GS_INTERACT_RADIUS = "interactRadius";
	public const string GS_MOVES_LEFT = "movesLeft";
	public const string GS_MOVE_COST = "moveCost";
	public const string GS_LEADER_ID = "leaderId";

	public const string GS_MEMBER_IDS = "memberIds";
	public const string GS_INVITED_IDS = "invitedIds";
	public const string GS_LOCATIONS = "locations";

	public const string GS_NOVAS = "novas";
	/// <summary>
	/// GS_FIRST_ROOT holds "firstRobot", so the value differs from the member name.
	/// </summary>
	public const string GS_FIRST_ROOT = "firstRobot";
	public const string GS_CATCHED = "catched";

	public const string GS_MAX = "max";
	public const string GS_DONE = "done";
	public const string GS_RULES = "rules";
	public const string GS_REWARD = "reward";
	public const string GS_PROGRESS = "progress";
	public const string GS_ACTIVE = "active";

	public const string GS_MEDALLION = "medallion";
	public const string GS_ASSEMBLED = "assembled";
	public const string GS_PIECES = "pieces";
	public const string GS_PIECE_COUNT = "pieceCount";
	public const string GS_SETTINGS = "settings";
	public const string GS_TITLE = "title";
	public const string GS_DESCRIPTION = "description";
	/// <summary>
	/// "version", "newVersion" (GS_NEW_VERSION) and "appVersion" (GS_APP_VERSION) are separate
	/// keys.
	/// </summary>
	public const string GS_VERSION = "version";
	public const string GS_LOCKED = "locked";

	public const string GS_LIMITS = "limits";
	public const string GS_SKILLS_ROBOTS_LIMIT = "skillsRobotsLimit";
	public const string GS_SKILLS_TEAM_LIMIT = "skillsTeamLimit";

	public const string GS_MODIFIED = "modified";
	public const string GS_URL = "url";

	public const string GS_IS_FLEE = "isFlee";
	public const string GS_VULNERABILITY = "vulnerability";

	public const string GS_PARTS = "parts";
	public const string GS_PART = "part";
	public const string GS_IS_CAN_CONSTRUCTION = "isCanConstruction";
	public const string GS_IS_HAVE = "isHave";

	public const string GS_FRIENDS = "friends";
	public const string GS_PENDING = "pending";

	public const string GS_NEW_VERSION = "newVersion";

	/// <summary>
	/// Unlike the camelCase keys around it, this value is upper case ("DETAILS").
	/// </summary>
	public const string GS_DETAILS = "DETAILS";
	public const string GS_APP_VERSION = "appVersion";
	public const string GS_ERROR = "error";
	public const string GS_SUPPORTED = "supported";

	public const string GS_PURCHASE_ID = "purchaseId";

	/// <summary>
	/// The value is spelled with an S ("UNRECOGNISED"), so a string spelled with a Z does not equal
	/// it.
	/// </summary>
	public const string GS_ERROR_UNRECOGNISED = "UNRECOGNISED";

	/// <summary>
	/// Constants
	/// </summary>
	public const float GS_WAIT_TIME_BEFORE_CHECK = 5;
	/// <summary>
	/// Ends with an underscore, so concatenation gives G_PLAYER_STRING + "42" == "player_42".
	/// </summary>
	public const string G_PLAYER_STRING = "player_";

	/// <summary>
	/// Declared as float so that arithmetic with it stays in floating point: 25f /
	/// G_MAX_PERCENTAGE_VALUE is 0.25f rather than an integer division to 0.
	/// </summary>
	public const float G_MAX_PERCENTAGE_VALUE = 100f;

	/// <summary>
	/// A relative path with a query string and no leading slash. FB_DATA and FB_URL hold the same
	/// values as GS_DATA and GS_URL.
	/// </summary>
	public const string FB_PROFILE_AVATAR_QUERY = "me/picture?type=large&redirect=false";
	public const string FB_DATA = "data";
	public const string FB_URL = "url";

	/// <summary>
	/// Six distinct names. Five share the "MapObject" prefix; GOT_MAP_AVATAR's "MapAvatar" does
	/// not, so a prefix test on "MapObject" would not cover it.
	/// </summary>
	public const string GOT_RESOURCE = "MapObjectResource";
	public const string GOT_ITEM = "MapObjectItem";
	public const string GOT_PORTAL = "MapObjectPortal";
	public const string GOT_STRUCTURE = "MapObjectStructure";
	public const string GOT_NPC = "MapObjectNPC";
	public const string GOT_MAP_AVATAR = "MapAvatar";

	/// <summary>
	/// These values do not follow the member names ("WorldScene", "BattleSceneNew"). Unity loads a
	/// scene by name only when the string matches that scene's name exactly.
	/// </summary>
	public const string GSC_INIT_SCENE = "InitScene";
	public const string GSC_MAIN_MENU_SCENE = "MainMenu";
	public const string GSC_GAME_MAP_SCENE = "WorldScene";
	public const string GSC_GAME_BATTLE_SCENE = "BattleSceneNew";

	public const float UI_TOAST_HIDE_DELAY = 3.0f;

	/// <summary>
	/// Both values are whole seconds stored as int; the 2-second gap is shorter than the 15-second
	/// refresh.
	/// </summary>
	public const int UI_CHAT_REFRESH_SECONDS = 15;
	public const int UI_CHAT_ANTISPAM_SECONDS = 2;

	/// <summary>
	/// Display-name lengths: 2 is the minimum and 14 the maximum, with the short length of 11
	/// between them. 11 plus the three characters of UI_TRIPLE_DOTS equals the maximum of 14.
	/// </summary>
	public const int UI_MIN_PASSWORD_LENGTH = 4;
	public const int UI_MAX_LENGTH_DISPLAY_NAME = 14;
	public const int UI_MIN_LENGTH_DISPLAY_NAME = 2;
	public const int UI_SHORT_LENGTH_DISPLAY_NAME = 11;

	/// <summary>
	/// This is the NUL character (code 0), not a space or an empty string; compare chars to it
	/// directly.
	/// </summary>
	public const char UI_EMPTY_CHAR = '\0';
	/// <summary>
	/// In a verbatim string, "" stands for one double-quote character. The pattern uses .NET
	/// conditional groups of the form (?(...)...), which .NET Regex supports. Its letter classes
	/// are lower case, so mixed-case input matches only when the caller passes
	/// RegexOptions.IgnoreCase.
	/// </summary>
	public const string UI_EMAIL_REG_EXP_PATTERN = @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";
	/// <summary>
	/// Requires one or more characters from a single class, anchored at both ends, so an empty
	/// string fails.
	/// </summary>
	public const string UI_PASSWORD_REG_EXP_PATTERN = @"^[A-Za-z0-9!@#$%^&*()_+-={}:;[\]|\\/''""<>,\.\?]+$";
	/// <summary>
	/// The display-name pattern has the same class as the password pattern, but the first character
	/// must be an ASCII letter and the rest may be empty: "a" matches and "1abc" does not. Length
	/// limits come from the UI_*_DISPLAY_NAME constants, not from this pattern.
	/// </summary>
	public const string UI_DISPLAYNAME_REG_EXP_PATTERN = @"^[A-Za-z][A-Za-z0-9!@#$%^&*()_+-={}:;[\]|\\/''""<>,\.\?]*$";



	public const string UI_TRIPLE_DOTS = "...";

	/// <summary>
	/// Every co-op message value ends in "_MESSAGE", like the message names above.
	/// </summary>
	public const string GS_COOP_INVITATION_MESSAGE = "COOP_INVITATION_MESSAGE";
	public const string GS_COOP_INVITE_ACCEPTED_MESSAGE = "COOP_INVITE_ACCEPTED_MESSAGE";
	public const string GS_COOP_DISMISSED_MESSAGE = "COOP_DISMISSED_MESSAGE";
	public const string GS_COOP_INVITE_DECLINED_MESSAGE = "COOP_INVITE_DECLINED_MESSAGE";
	public const string GS_COOP_SQUAD_UPDATED_MESSAGE = "COOP_SQUAD_UPDATED_MESSAGE";

	public const int NM_ID_BEGIN_NOMAD_MARKET = 1;
	public const int NM_ID_END_NOMAD_MARKET = 2;

	/// <summary>
	/// Case-sensitive string names, used exactly as written. RA_IS_CAM_ROTATE holds "isRotate",
	/// which differs from its member name.
	/// </summary>
	public const string RA_OPEN_PARAM = "isOpen";
	public const string RA_ATTACK_PARAM = "isAttack";
	public const string RA_DEATH_PARAM = "isDeath";
	public const string RA_IS_CAM_ROTATE = "isRotate";
	/// <summary>
	/// An int, so any comparison with it is whole-number.
	/// </summary>
	public const int SKL_MAX_SKILL_LEVEL = 6;

	/// <summary>
	/// static readonly fixes only the reference: Add, Remove or element assignment still changes
	/// the one shared list for every reader for the rest of the run. It holds eight entries,
	/// ascending except the final -1.
	/// </summary>
	public static readonly List<int> UI_CHAT_RADIUS_OPTIONS = new List<int>() { 1, 2, 5, 10, 50, 100, 500, -1 };

}
