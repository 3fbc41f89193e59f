/*
 * Turns GameSparks GSData records for market goods into typed objects. Parse reads the integer
 * "vgType" and picks a subclass for parts, player skins, robot skins, resources, weapons or in-app
 * goods; any other or missing value falls back to a plain MarketItem. Each subclass override first
 * runs the base ParseGSData, which fills id, name, type, price, minimum level and description, and
 * then reads its own extra keys. Parsing fills the new instance in place and returns that same
 * instance, so Parse can return the override's result directly.
 */
using GameSparks.Core;
using System.Collections.Generic;
using Talnotor.Extensions;
using Talnotor.Extensions.GSHelpers;

namespace Talnotor.DataTemplates
{
    public class MarketItem : BaseData
    {
        public MarketItem()
        {
        }

        public string ItemId { get; private set; }
        public string ItemName { get; private set; }
        public string Description { get; protected set; }

        public EVGType VGType { get; private set; }
        public Dictionary<ECurrencyType, int> Price { get; private set; }

        public int MinLevel { get; private set; }

        /// <summary>
        /// A missing "vgType" becomes 0 and a missing "level" becomes 1. Price is rebuilt from
        /// scratch on each call. Entries in the "price" list that lack either "key" or "value" are
        /// skipped. Because Dictionary.Add is used, two entries with the same currency key throw
        /// ArgumentException.
        /// </summary>
        protected virtual MarketItem ParseGSData(GSData data)
        {
            ItemId = data.GetString("itemId");
            ItemName = data.GetString("name");
            // GetInt returns a nullable int, so the null check stands in for a default of 0 before
            // the cast to EVGType.
            VGType = (EVGType)(data.GetInt("vgType") == null ? 0 : data.GetInt("vgType").Value);
            Price = new Dictionary<ECurrencyType, int>();
            MinLevel = data.GetInt("level") == null ? 1 : data.GetInt("level").Value;
            List<GSData> priceList = data.GetGSDataList("price");
            foreach (var p in priceList)
            {
                if (p.GetInt("value") != null && p.GetInt("key") != null)
                {
                    // For example, an entry {key: 1, value: 50} sets Price[(ECurrencyType)1] = 50.
                    Price.Add((ECurrencyType)p.GetInt("key").Value, p.GetInt("value").Value);
                }
            }
            Description = GSHelper.GetString(data, "description", string.Empty);

            return this;
        }

        /// <summary>
        /// Reads vgType with the same null-to-0 rule as ParseGSData, so the chosen subclass always
        /// agrees with the VGType it then stores.
        /// </summary>
        public static MarketItem Parse(GSData data)
        {
            switch ((EVGType)(data.GetInt("vgType") == null ? 0 : data.GetInt("vgType").Value))
            {
                case EVGType.Parts:
                    return new RobotPartMarketItem().ParseGSData(data);
                case EVGType.PlayerSkins:
                    return new PlayerSkinMarketItem().ParseGSData(data);
                case EVGType.RobotSkins:
                    return new RobotSkinMarketItem().ParseGSData(data);
                case EVGType.Resources:
                    return new ResourcesMarketItem().ParseGSData(data);
                case EVGType.Weapons:
                    return new WeaponMarketItem().ParseGSData(data);
                case EVGType.InApp:
                    return new InAppMarketItem().ParseGSData(data);
                default:
                    break;
            }

            // Reached for vgType 0 or any value without a case above, giving an item with only the
            // base fields.
            return new MarketItem().ParseGSData(data);
        }
    }

    public class WeaponMarketItem : MarketItem
    {
        public float[] Dmg;

        public WeaponMarketItem()
        {
        }

        protected override MarketItem ParseGSData(GSData data)
        {
            base.ParseGSData(data);

            // Copies the "dmgWeapon" float list into a new array after the base fields are set.
            Dmg = data.GetFloatList("dmgWeapon").ToArray();            

            return this;
        }
    }

    public class RobotPartMarketItem : MarketItem
    {
        public RobotPartMarketItem()
        {
        }

        public EElementType ElementType { get; private set; }
        public ERobotType RobotType { get; private set; }

        protected override MarketItem ParseGSData(GSData data)
        {
            base.ParseGSData(data);

            // Element and subType each fall back to enum value 0 when absent.
            ElementType = (EElementType)(data.GetInt("element") == null ? 0 : data.GetInt("element").Value);
            RobotType = (ERobotType)(data.GetInt("subType") == null ? 0 : data.GetInt("subType").Value);

            return this;
        }
    }

    public class RobotSkinMarketItem : MarketItem
    {
        public RobotSkinMarketItem()
        {
        }

        public ERobotSkinsType RobotSkinsType { get; private set; }

        protected override MarketItem ParseGSData(GSData data)
        {
            base.ParseGSData(data);

            RobotSkinsType = (ERobotSkinsType)(data.GetInt("subType") == null ? 0 : data.GetInt("subType").Value);

            return this;
        }
    }

    public class PlayerSkinMarketItem : MarketItem
    {
        public PlayerSkinMarketItem()
        {
        }

        public EPlayerSkinsType PlayerSkinsType { get; private set; }

        protected override MarketItem ParseGSData(GSData data)
        {
            base.ParseGSData(data);

            // Unlike the other skin type, a missing subType here falls back to enum value 3, not
            // 0.
            PlayerSkinsType = (EPlayerSkinsType)(data.GetInt("subType") == null ? 3 : data.GetInt("subType").Value);

            return this;
        }
    }

    public class ResourcesMarketItem : MarketItem
    {
        public ResourcesMarketItem()
        {
        }

        public ECurrencyType ResourcesType { get; private set; }

        protected override MarketItem ParseGSData(GSData data)
        {
            base.ParseGSData(data);

            // A missing subType falls back to currency enum value 2.
            ResourcesType = (ECurrencyType)(data.GetInt("subType") == null ? 2 : data.GetInt("subType").Value);

            return this;
        }
    }

    public class InAppMarketItem : MarketItem
    {
        public InAppMarketItem()
        {
        }

        public Dictionary<ECurrencyType, int> Reward { get; protected set; }
        public Dictionary<EPurchasePlatform, string> PurchaseId { get; protected set; }

        protected override MarketItem ParseGSData(GSData data)
        {
            base.ParseGSData(data);

            // Built with the same rules as Price: entries without both "key" and "value" are
            // skipped, and a repeated key throws.
            Reward = new Dictionary<ECurrencyType, int>();
            List<GSData> rewardList = data.GetGSDataList("reward");
            foreach (var p in rewardList)
            {
                if (p.GetInt("value") != null && p.GetInt("key") != null)
                {
                    Reward.Add((ECurrencyType)p.GetInt("key").Value, p.GetInt("value").Value);
                }
            }

            GSData itemPurchaseId = data.GetGSData("purchaseId");
            PurchaseId = new Dictionary<EPurchasePlatform, string>();
            if (itemPurchaseId != null)
            {
                // Each key of the "purchaseId" object is a platform name, parsed
                // case-insensitively into EPurchasePlatform. Enum.Parse throws ArgumentException
                // for a name that matches no member. A value that is not a string is stored as
                // null by the "as" cast, and because the indexer is used, keys naming the same
                // platform overwrite each other.
                foreach (KeyValuePair<string, object> purchaseIdItem in itemPurchaseId.BaseData)
                {
                    EPurchasePlatform platform = (EPurchasePlatform)System.Enum.Parse(typeof(EPurchasePlatform), purchaseIdItem.Key, true);
                    PurchaseId[platform] = purchaseIdItem.Value as string;
                }
            }

            return this;
        }
    }
}
