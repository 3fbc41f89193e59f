namespace Talnotor.DataTemplates.Battle
{
    // Names are the server's effect limit type strings.
    public enum ELimitType
    {
        notLimit,
        perBattle,
        perBattleByTeam
    }
}
