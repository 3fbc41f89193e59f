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

    // The avatar pictures offered by the server (PLAYER_GET_ICONS): at each login the ones kept in PlayerPrefs,
    // then the server's answer, which is kept in turn; the art is a blank picture for each icon id.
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

        public void UpdateServerIcons()
        {
            SetServerIcons(PlayerPrefs.GetString(Constants.PPF_SERVER_PROFILE_ICONS, string.Empty));
            GameSparksManager.Instance.GetServerIcons(icons =>
            {
                if (icons != null && icons.Count > 0)
                {
                    string ids = string.Join(",", icons.ConvertAll(x => x.Id).ToArray());
                    PlayerPrefs.SetString(Constants.PPF_SERVER_PROFILE_ICONS, ids);
                    PlayerPrefs.Save();
                    SetServerIcons(ids);
                }
            });
        }

        public void GetIcon(BasePlayerProfile profile, Action<bool, Sprite> callback)
        {
            Sprite icon = null;
            if (profile != null && profile.Avatar.Type == EIconType.server && profile.Avatar.Data != null && serverIcons.TryGetValue(profile.Avatar.Data, out icon))
            {
                profile.Icon = icon;
            }
            callback(icon != null, icon);
        }

        private void SetServerIcons(string ids)
        {
            serverIcons.Clear();
            foreach (string id in ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Sprite icon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
                icon.name = id;
                serverIcons[id] = icon;
            }
        }
    }
}
