/*
 * Implements IBattle with empty handlers for every match phase, from the delay through the turns
 * to the end, so using it ignores every incoming RTPacket.
 */
using GameSparks.Core;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.UI;

public class DefaultBattle : IBattle
{
    public void OnMatchDelay(RTPacket packet)
    {
    }

    public void OnMatchBegin(RTPacket packet)
    {
    }

    public void OnMatchBeforeTurn(RTPacket packet)
    {
    }

    public void OnMatchTurn(RTPacket packet)
    {
    }

    public void OnMatchTurnAction(RTPacket packet)
    {
    }

    public void OnMatchEndTurn(RTPacket packet)
    {
    }

    public void OnMatchBeforeEnd(RTPacket packet)
    {
    }

    public void OnMatchEnd(RTPacket packet)
    {
    }
}
