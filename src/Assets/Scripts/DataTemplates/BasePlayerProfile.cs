/*
 * Builds a player profile from server data, from a dictionary wrapped in GSData, or by copying
 * another profile. Every constructor runs the parameterless one first, so Avatar is never null and
 * starts as a server icon with no data. Parsing overwrites only the fields the data carries and
 * keeps current values as fallbacks, so Parse can be called again with partial updates. Subclasses
 * can extend Parse.
 */
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.DataTemplates.ProfileIcon;
using Talnotor.Extensions.GSHelpers;
using UnityEngine;

namespace Talnotor.DataTemplates
{
    // A player as the server sends it: {id, displayName, level, online, avatar{type, id}}.
    public class BasePlayerProfile
    {
        // The player's avatar: a server icon id or a custom picture url.
        public class ProfileIcon
        {
            public ProfileIcon(EIconType type, string data = null)
            {
                Type = type;
                Data = data;
            }

            public EIconType Type { get; private set; }
            public string Data { get; private set; }
        }

        public string Id { get; protected set; }
        public string VisibleName { get; protected set; }
        public int Level { get; protected set; }
        public bool Online { get; protected set; }
        public Sprite Icon { get; set; }
        public ProfileIcon Avatar { get; protected set; }

        public BasePlayerProfile()
        {
            Avatar = new ProfileIcon(EIconType.server);
        }

        public BasePlayerProfile(GSData data) : this()
        {
            ParseProfile(data);
        }

        public BasePlayerProfile(IDictionary<string, object> data) : this(new GSData(data))
        {
        }

        public BasePlayerProfile(BasePlayerProfile other) : this()
        {
            Id = other.Id;
            VisibleName = other.VisibleName;
            Level = other.Level;
            Online = other.Online;
            Icon = other.Icon;
            // The copy shares the same ProfileIcon and Sprite objects as the source.
            Avatar = other.Avatar;
        }

        public virtual void Parse(GSData data)
        {
            ParseProfile(data);
        }

        private void ParseProfile(GSData data)
        {
            if (data == null)
            {
                return;
            }

            // Falls back from "id" to "userId" to the current Id, so either key names the player.
            Id = GSHelper.GetString(data, "id", GSHelper.GetString(data, "userId", Id));
            VisibleName = GSHelper.GetString(data, "displayName", VisibleName ?? string.Empty);
            // A missing level keeps the current one, or 1 when none is set; e.g. a fresh profile
            // without "level" gets 1.
            Level = GSHelper.GetInt(data, "level", Level > 0 ? Level : 1);
            Online = GSHelper.GetBoolean(data, "online", Online);

            // A missing avatar object leaves the current Avatar as it is.
            GSData avatar = data.GetGSData("avatar");
            if (avatar != null)
            {
                // Only the exact string "custom" gives a custom icon; any other or missing type
                // counts as server.
                EIconType type = GSHelper.GetString(avatar, "type", string.Empty) == EIconType.custom.ToString() ? EIconType.custom : EIconType.server;
                Avatar = new ProfileIcon(type, GSHelper.GetString(avatar, "id", null));
            }
        }
    }
}
