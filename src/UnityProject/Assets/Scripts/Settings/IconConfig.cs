using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using UnityEngine;

namespace Talnotor.Configs
{
    // An icon of the settings assets, looked up by id (any case; enum ids by name).
    [Serializable]
    public class IconConfig
    {
        public string id;
        public Sprite icon;

        public static Sprite Find(List<IconConfig> list, string id)
        {
            IconConfig config = list.Find(x => string.Equals(x.id, id, StringComparison.OrdinalIgnoreCase));
            return config != null ? config.icon : null;
        }
    }

    [Serializable]
    public class ElementConfig
    {
        public EElementType element;
        public Color color = Color.white;
        public Sprite icon;
    }
}
