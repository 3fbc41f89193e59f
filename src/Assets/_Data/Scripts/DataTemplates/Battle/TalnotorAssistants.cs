// InstantPowerUpsBattleData imports this namespace; nothing in it is used.
namespace Talnotor.Assistants
{
}
