using GameSparks.RT;

namespace Talnotor.DataTemplates
{
    // Real-time op codes: client actions, briefing (BR_*) and battle (Match*) packets; 300 acknowledges a packet.
    public enum ERTCodes
    {
        AttackAct = 1,
        DefenceAct = 2,
        req_flee = 3,
        ClientOnline = 4,

        BR_Start = 10,
        BR_State = 11,
        BR_ReadySYN = 12,
        BR_ReadyACK = 13,
        BR_NewPlayer = 14,
        BR_NewRobot = 15,

        MatchReady = 20,
        MatchDelay = 21,
        MatchBegin = 22,
        MatchBeforeTurn = 23,
        MatchTurn = 24,
        MatchTurnAction = 25,
        MatchEndTurn = 26,
        MatchBeforeEnd = 27,
        MatchEnd = 28,
        MatchSynchro = 29,

        ClientAck = 300
    }

    // Packet data indices outside the battle's own (1-7); a value > 0 at AckIndex asks for an acknowledge.
    public enum ERTPacketIndex : uint
    {
        AckIndex = 100
    }
}

// A battle that reacts to the real-time match packets.
public interface IBattle
{
    void OnMatchDelay(RTPacket packet);
    void OnMatchBegin(RTPacket packet);
    void OnMatchBeforeTurn(RTPacket packet);
    void OnMatchTurn(RTPacket packet);
    void OnMatchTurnAction(RTPacket packet);
    void OnMatchEndTurn(RTPacket packet);
    void OnMatchBeforeEnd(RTPacket packet);
    void OnMatchEnd(RTPacket packet);
}
