namespace Talnotor.DataTemplates.Battle
{
    // Rank of an element's vulnerability value among the battle's distinct values, lowest first (BattleData).
    public enum EVulnIndexType
    {
        Lowest = 0,
        Low,
        Normal,
        High,
        Highest
    }
}
