/*
 * Builds a player profile snapshot from an account details response: achievements, name and user
 * id come from the response itself, while profile level, avatar, slot count, push setting, nomad
 * market, server time and the inventory are read from its script data. Parse is the entry point;
 * it creates an instance and fills it in one pass through ParseInner. Inventory items become
 * ItemInfo objects of a subclass chosen by their type number and are grouped by EItemType in
 * VirtualGoods.
 */
using GameSparks.Api.Responses;
using Talnotor.DataTemplates;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;

namespace Talnotor.Responses {

     [Obsolete("Do no use this class at all. Replace all occurrences to Talnotor.DataTemplates.Players.MyProfile")]
	public class PlayerDataResponse {
        public IList<string> Achievements;
        public string DisplayName = string.Empty;
        /// <summary>
        /// Maps each item type to its items in the order the server lists them; a type with no
        /// items has no key at all.
        /// </summary>
        public IDictionary<EItemType, IList<ItemInfo>> VirtualGoods;
        public string UserId = string.Empty;
        public long ProfileLevel;
        public long AvatarId;
        public long SlotsCount;
        public bool PushEnabled;
        public NomadMarketInfo NomadMarket;

        public PlayerDataResponse() { }

        public long ServerTime { get; private set; }

        protected PlayerDataResponse ParseInner( AccountDetailsResponse response ) {
            Achievements = response.Achievements;
            DisplayName = response.DisplayName;
            UserId = response.UserId;

            var data = response.ScriptData;
            // Each nullable lookup is tested and then read again, falling back to a default when
            // absent: zero for the numbers here, and true for push notifications below.
            ProfileLevel = !data.GetNumber("profileLevel").HasValue ? 0 : data.GetNumber("profileLevel").Value;
            AvatarId = !data.GetNumber("avatarId").HasValue ? 0 : data.GetNumber("avatarId").Value;
            var _Items = data.GetGSDataList("items");
            // The capacity is the number of items, which bounds how many distinct types can
            // appear.
            VirtualGoods = new Dictionary<EItemType, IList<ItemInfo>>(_Items.Count);
            SlotsCount = !data.GetNumber("slotsCount").HasValue ? 0 : data.GetNumber("slotsCount").Value;
            PushEnabled = !data.GetBoolean("pushNotifications").HasValue ? true : data.GetBoolean("pushNotifications").Value;

            var nmarket = data.GetGSData("nomadMarket");
            // The nomad market location is copied into a float array, and its begin and end dates
            // fall back to zero when absent.
            NomadMarket = new NomadMarketInfo {
                Location = nmarket.GetFloatList("location").ToArray(),
                DateBegin = !nmarket.GetNumber("dateBegin").HasValue ? 0 : nmarket.GetNumber("dateBegin").Value,
                DateEnd = !nmarket.GetNumber("dateEnd").HasValue ? 0 : nmarket.GetNumber("dateEnd").Value,
                Radius = nmarket.GetFloat("radius").Value
            };
            ServerTime = !data.GetLong("serverTime").HasValue ? 0 : data.GetLong("serverTime").Value;
			
			foreach (var item in _Items) {
				
				string Name = item.GetString("id");
				// Each item's mods object carries its database id under _id and $oid, along with
				// the factory flag and the optional upgrades read below.
				string ModId = item.GetGSData("mods").GetGSData("_id").GetString("$oid");
				// Fallbacks for absent fields are type 1, count 0, level 1 and rarity 4; the raw
				// numbers are cast to the enums as they are.
				EItemType type = (EItemType)(!item.GetInt("type").HasValue ? 1 : item.GetInt("type").Value);
				int Count = !item.GetInt("count").HasValue ? 0 : item.GetInt("count").Value;
				int level = !item.GetInt("level").HasValue ? 1 : item.GetInt("level").Value;
				ERarityType rarity = (ERarityType)(!item.GetInt("rarity").HasValue ? 4 : item.GetInt("rarity").Value);
                bool OnFactory = !item.GetGSData("mods").GetBoolean("onFactory").HasValue ? false : item.GetGSData("mods").GetBoolean("onFactory").Value;

				ItemInfo info;
                // The item type picks the subclass: power-ups also get a subtype (fallback 2),
                // parts an element (fallback 6) and robot type (fallback 4), weapons a damage
                // array; any other type becomes a plain ItemInfo.
                if( type == EItemType.PowerUp ) {
                    EPowerUpType subtype = (EPowerUpType)( !item.GetInt("subType").HasValue ? 2 : item.GetInt("subType").Value );
                    info = new PowerUpInfo {
                        ItemId = Name,
                        Name = item.GetString("name"),
                        Type = type,
                        Count = Count,
                        PowerUpType = subtype,
                        ModId = ModId,
                        Level = level
                    };
                } else if( type == EItemType.Parts ) {
                    EElementType subtype = (EElementType)( !item.GetInt("element").HasValue ? 6 : item.GetInt("element").Value );
                    ERobotType robotType = (ERobotType)( !item.GetInt("robotType").HasValue ? 4 : item.GetInt("robotType").Value );
                    info = new PartsInfo {
                        ItemId = Name,
                        Name = item.GetString("name"),
                        Type = type,
                        Count = Count,
                        Element = subtype,
                        RobotType = robotType,
                        ModId = ModId,
                        Level = level
                    };
                } else if( type == EItemType.Weapon ) {
                    info = new WeaponInfo {
                        ItemId = Name,
                        Name = item.GetString("name"),
                        Type = type,
                        Count = Count,
                        Dmg = item.GetFloatList("dmgWeapon").ToArray(),
                        ModId = ModId,
                        Level = level
                    };
                } else {
                    info = new ItemInfo {
                        ItemId = Name,
                        Name = item.GetString("name"),
                        Type = type,
                        Count = Count,
                        ModId = ModId,
                        Level = level
                    };
                }

                // Upgrades are attached only when the mods object contains an upgrades entry;
                // otherwise the field keeps its initial value.
                if (item.GetGSData("mods").GetGSData("upgrades")!=null) {
                    info.Upgrades = new SUpgrades(item.GetGSData("mods").GetGSData("upgrades"));
                }

                // Rarity and the factory flag are set after construction so they apply the same
                // way to every subclass.
                info.Rarity = rarity;
                info.OnFactory = OnFactory;
                // For example, two parts and one weapon give two keys: Parts holding two entries
                // in input order, and Weapon holding one.
                if ( !VirtualGoods.ContainsKey( type ) ) {
                    VirtualGoods.Add( type, new List<ItemInfo>() );
                }
                VirtualGoods[type].Add( info );
            }

			return this;
        }

        /// <summary>
        /// Parse is the public way in because ParseInner is protected; it returns the same new
        /// instance that ParseInner filled.
        /// </summary>
        public static PlayerDataResponse Parse( AccountDetailsResponse response ) {
            return new PlayerDataResponse().ParseInner( response );
			
        }
	}
}
