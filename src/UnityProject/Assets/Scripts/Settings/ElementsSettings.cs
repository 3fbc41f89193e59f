/*
 * An asset giving each element type a colour and an icon. Both lookups take the first entry for
 * the element; with no entry, the colour is white and the icon is null.
 */
using System.Collections.Generic;
using Talnotor.Configs;
using Talnotor.DataTemplates;
using UnityEngine;

[CreateAssetMenu(fileName = "ElementsSettings", menuName = "Create elements settings")]
public class ElementsSettings : ScriptableObject
{
    public List<ElementConfig> elements = new List<ElementConfig>();

    public Color GetColor(EElementType element)
    {
        ElementConfig config = elements.Find(x => x.element == element);
        return config != null ? config.color : Color.white;
    }

    public Sprite GetSprite(EElementType element)
    {
        ElementConfig config = elements.Find(x => x.element == element);
        return config != null ? config.icon : null;
    }
}
