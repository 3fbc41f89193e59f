// The server's achievement short codes (AccountDetails "achievements"); WRONG_ID is none.
public enum EAchievementsId
{
    WRONG_ID,
    FIRST_ROBOT,
    FIRST_WIN,
    TEN_WINS,
    HOME_BASE
}
