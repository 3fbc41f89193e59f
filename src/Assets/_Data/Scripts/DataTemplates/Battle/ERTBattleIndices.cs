namespace Talnotor.DataTemplates.Battle
{
    // Keys of the briefing's real-time packets (BR_State, BR_ReadySYN/ACK, BR_NewRobot).
    public enum EBaseBatteCodes : uint
    {
        GameMode = 1
    }

    public enum ECurrentBattleCodes : uint
    {
        Players = 2,
        State = 3,
        RobotId = 5,
        SlotId = 6
    }
}
