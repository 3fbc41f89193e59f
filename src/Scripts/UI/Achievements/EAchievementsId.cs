public enum EAchievementsId
{
    WRONG_ID
}
