// ChatTabUI and CombatChatInputUI import this namespace; nothing in it is used.
namespace Talnotor.Network
{
}
