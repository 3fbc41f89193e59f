/*
 * Plain settable holders for inventory items: ItemInfo's shared fields, plus three subclasses that
 * add a power-up kind, a part's element and robot type, or a weapon's damage array.
 */
namespace Talnotor.DataTemplates
{
    // An item of the player's inventory (AccountDetails scriptData.items).
    public class ItemInfo
    {
        public string ItemId { get; set; }
        public string Name { get; set; }
        public string ModId { get; set; }
        public EItemType Type { get; set; }
        public int Count { get; set; }
        public int Level { get; set; }
        /// <summary>
        /// SUpgrades is a struct, so reading this property returns a copy, but its lists are the
        /// same list objects.
        /// </summary>
        public SUpgrades Upgrades { get; set; }
        public ERarityType Rarity { get; set; }
        public bool OnFactory { get; set; }
    }

    public class PowerUpInfo : ItemInfo
    {
        public EPowerUpType PowerUpType { get; set; }
    }

    public class PartsInfo : ItemInfo
    {
        public EElementType Element { get; set; }
        public ERobotType RobotType { get; set; }
    }

    public class WeaponInfo : ItemInfo
    {
        public float[] Dmg { get; set; }
    }
}
