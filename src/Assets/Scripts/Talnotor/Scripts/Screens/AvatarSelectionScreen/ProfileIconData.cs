using System;
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;
using UnityEngine;

namespace Talnotor.DataTemplates.ProfileIcon
{
    // Names are the avatar "type" sent to the server: a server icon id or a custom picture url.
    public enum EIconType
    {
        server,
        custom
    }

    // An avatar icon offered by the server (PLAYER_GET_ICONS).
    public class ProfileIconData
    {
        public string Id { get; private set; }

        public ProfileIconData(GSData data)
        {
            Id = GSHelper.GetString(data, "id", null);
        }
    }

    // The avatar pictures; a later job loads them (GameSparksManager.GetServerIcons) and fetches players' icons.
    public class ProfileIconsManager
    {
        private static ProfileIconsManager instance;

        public static ProfileIconsManager Instance
        {
            get { return instance ?? (instance = new ProfileIconsManager()); }
        }

        private readonly Dictionary<string, Sprite> serverIcons = new Dictionary<string, Sprite>();

        public Dictionary<string, Sprite> GetServerIcons()
        {
            return serverIcons;
        }

        public void GetIcon(BasePlayerProfile profile, Action<bool, Sprite> callback)
        {
            Sprite icon = profile != null ? profile.Icon : null;
            callback(icon != null, icon);
        }
    }
}
