/// <summary>
/// Keys for the screen, popup and panel prefabs that ScreensData pairs with each type.
/// </summary>
public enum EScreenType
{
    Unknown = 0,
    ARInstructionsScreen,
    AccountScreen,
    AchievementsScreen,
    ActionLogScreen,
    AfterBattleStatisticsScreen,
    ArtifactGalleryScreen,
    ChargeStationScreen,
    ChatScreen,
    CheatScreen,
    ChooseAvatarScreen,
    ChooseDuellingFriendScreen,
    ChooseSpecializationScreen,
    ChoosingTeamScreen,
    CombatPreparationScreen,
    ComingSoonScreen,
    CreateSquadScreen,
    CreditsScreen,
    DuelScreen,
    ElementAssigningScreen,
    FriendProfileScreen,
    HomeBaseScreen,
    InventoryScreen,
    LeaveSquadScren,
    LeaveTakeRobotsScreen,
    LoginScreen,
    MainMenuScreen,
    MarketShopScreen,
    MatchmakingScreen,
    OptionsScreen,
    PortalTravelConfirmScreen,
    ProfileScreen,
    QuestsScreen,
    RegenerationScreen,
    RegistrationScreen,
    RobotConstructionScreen,
    RobotProfileScreen,
    RoboticFactoryScreen,
    RobotsLibraryScreen,
    /// <summary>
    /// Unity stores these as numbers in serialized assets, so inserting or reordering members
    /// changes which prefab a saved entry points to; these two sit after the alphabetical run.
    /// </summary>
    BattleChoosingAssistSkillScreen,
    TutorialScreen
}

/// <summary>
/// With no Unknown member, an unset popup type reads as OneButtonPopup.
/// </summary>
public enum EPopupType
{
    OneButtonPopup,
    TwoButtonsPopup,
    ThreeButtonsPopup,
    ToastPopup,
    PricePopup,
    RobotNameEditPopup,
    RobotStatisticsPopup,
    RobotBattleStatisticsPopup,
    SkillInfoPopup,
    ChangePasswordPopup,
    ForgotPasswordPopup,
    PlayerStatisticsPopup,
    PlayerStatisticsChatPopup
}

/// <summary>
/// Unknown at 0 keeps an unset panel type apart from the real panels.
/// </summary>
public enum EPanelType
{
    Unknown = 0,
    GlobalChatPanel,
    PrivateChatPanel,
    PlayerListPanel,
    FriendListPanel,
    BanBlackListPanel
}
