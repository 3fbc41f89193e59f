using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;

namespace Talnotor.DataTemplates
{
    // Factory upgrade ids, as the server spells them: the robot's and item's mods that an upgrade raises.
    public enum EUpgradeId
    {
        Unknown,
        attack,
        defence,
        maxCharge,
        stunChance,
        miner,
        addSlot
    }

    // An upgrade started on a robot, item or player: Date is its end (server time, ms), Duration its length in seconds.
    public class Upgrade
    {
        public EUpgradeId Id { get; private set; }
        public string Name { get; private set; }
        public long Date { get; private set; }
        public float Duration { get; private set; }

        public Upgrade(GSData data)
        {
            EUpgradeId id;
            Id = System.Enum.TryParse(GSHelper.GetString(data, "id", string.Empty), true, out id) ? id : EUpgradeId.Unknown;
            Name = GSHelper.GetString(data, "name", Id.ToString());
            Date = GSHelper.GetLong(data, "date", 0);
            Duration = GSHelper.GetFloat(data, "duration", 0);
        }
    }
}
