/*
 * Turns one map-tile object received as GSData into a MapObject, or the subclass its type picks,
 * and then fills it through the virtual Parse chain. FromGSData settles the type first, creates
 * the matching class, sets Type and calls Parse, so each override reads the shared fields before
 * its own keys. ReadEnum and ParseEnum are shared by the subclasses to read enum fields sent as
 * numbers or names. A missing or unknown name falls back to the enum's default, which is Unknown
 * for the enums here.
 */
using System;
using GameSparks.Core;
using UnityEngine;
using Talnotor.Extensions.GSHelpers;

namespace Talnotor.DataTemplates
{
    public enum EMapObjectType
    {
        Unknown,
        Item,
        NPC,
        Portal,
        Resource,
        Enemy,
        Structure,
        Base
    }

    public enum EStructureType
    {
        Unknown,
        RobotFactory,
        ChargeStation
    }

    // Powerup, Permanent and PassiveBuff all name the ordinary ("pwr.") power-up, the server's default subtype 2.
    public enum EPowerUpType
    {
        Unknown = 0,
        Instant = 1,
        Powerup = 2,
        Permanent = 2,
        PassiveBuff = 2,
        Repair = 3
    }

    // An object of a map tile (GET_TILES_FOR_REGION); Location is (x = latitude, y = longitude).
    public class MapObject
    {
        public string Id { get; protected set; }
        public EMapObjectType Type { get; protected set; }
        public bool IsActive { get; protected set; }
        public Vector2 Location { get; protected set; }
        public float InteractionRadius { get; protected set; }

        // "type" is the enum's name or number; the Constants.GOT_* spelling ("MapObjectResource") is accepted too.
        public static MapObject FromGSData(GSData data)
        {
            if (data == null)
            {
                return null;
            }

            object rawType;
            // A string type loses every "MapObject" in it, so "MapObjectResource" becomes
            // "Resource"; a numeric or missing type leaves typeName null and goes to ReadEnum
            // instead.
            string typeName = data.BaseData.TryGetValue("type", out rawType) && rawType is string ? ((string)rawType).Replace("MapObject", "") : null;
            EMapObjectType type = typeName != null ? ParseEnum<EMapObjectType>(typeName) : ReadEnum<EMapObjectType>(data, "type");

            MapObject mapObject;
            switch (type)
            {
                case EMapObjectType.Item: mapObject = new MapItem(); break;
                case EMapObjectType.NPC: mapObject = new MapNPC(); break;
                case EMapObjectType.Portal: mapObject = new MapPortal(); break;
                case EMapObjectType.Resource: mapObject = new MapResource(); break;
                case EMapObjectType.Enemy: mapObject = new MapEnemy(); break;
                case EMapObjectType.Structure: mapObject = new MapStructure(); break;
                // Unknown, Base and any other value get a plain MapObject carrying only the shared
                // fields.
                default: mapObject = new MapObject(); break;
            }

            // Type is assigned here because Parse never reads the "type" key.
            mapObject.Type = type;
            mapObject.Parse(data);
            return mapObject;
        }

        // Subclasses read their own keys (resType, subType, ...) after base.Parse.
        protected virtual void Parse(GSData data)
        {
            GSData oid = data.GetGSData("_id");
            // An "_id" object's "$oid" is used before a plain "id"; with neither key present, Id
            // is the empty string.
            Id = oid != null ? oid.GetString("$oid") : GSHelper.GetString(data, "id", string.Empty);
            // Objects count as active unless the server sends false; the interaction radius falls
            // back to 0.
            IsActive = GSHelper.GetBoolean(data, "isActive", true);
            InteractionRadius = GSHelper.GetFloat(data, "interactRadius", 0);

            GSData location = data.GetGSData("location");
            // Without a "location" object, Location stays (0, 0).
            if (location != null)
            {
                Location = new Vector2(GSHelper.GetFloat(location, "x", 0), GSHelper.GetFloat(location, "y", 0));
            }
        }

        // Reads an enum field sent either as its number or as its name (any case).
        public static T ReadEnum<T>(GSData data, string key) where T : struct
        {
            object value;
            if (data == null || !data.BaseData.TryGetValue(key, out value) || value == null)
            {
                // A null data, a missing key and a null value all give default(T), the enum's 0
                // member.
                return default(T);
            }

            if (value is string)
            {
                return ParseEnum<T>((string)value);
            }

            // Numbers are cast directly, with no check that they name a member. For example, 2
            // (arriving as int, long or double) becomes EPowerUpType value 2, and 7 becomes an
            // unnamed value 7.
            return (T)Enum.ToObject(typeof(T), Convert.ToInt32(value));
        }

        static T ParseEnum<T>(string name) where T : struct
        {
            T result;
            // Enum.TryParse also accepts numeric strings, so "3" gives the member with value 3; an
            // unknown name gives default(T).
            return Enum.TryParse(name, true, out result) ? result : default(T);
        }
    }

    public class MapItem : MapObject
    {
        public EItemType ItemType { get; protected set; }
        public EPowerUpType PowerUpType { get; protected set; }

        protected override void Parse(GSData data)
        {
            base.Parse(data);
            ItemType = ReadEnum<EItemType>(data, "itemType");
            // A "subType" of 2 gives the value that Powerup, Permanent and PassiveBuff share, so a
            // comparison with any of the three matches.
            PowerUpType = ReadEnum<EPowerUpType>(data, "subType");
        }
    }

    public class MapPortal : MapObject
    {
    }

    public class MapEnemy : MapObject
    {
    }
}
