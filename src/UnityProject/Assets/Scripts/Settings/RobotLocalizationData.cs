/*
 * Maps element and site enum values to display names and icons. Each enum's integer value is used
 * as an index into a serialized list, so every list must follow its enum's order. Unknown values
 * return null without indexing.
 */
using System.Collections.Generic;

using UnityEngine;

using Talnotor.DataTemplates;

[CreateAssetMenu(fileName = "RobotLocData", menuName = "Create robot names table")]
public class RobotLocalizationData : ScriptableObject
{
    [SerializeField]
    private List<string> Elements;

    [SerializeField]
    private List<Sprite> ElementIcons;

    [SerializeField]
    private List<string> SiteNames;


    public string GetElementName(EElementType element)
    {
        if (element == EElementType.Unknown)
            return null;

        return Elements[(int)element];
    }

    public Sprite GetElementIcon(EElementType element)
    {
        if (element == EElementType.Unknown)
            return null;

        return ElementIcons[(int)element];
    }

    public string GetSiteName(ESiteType siteType)
    {
        if (siteType == ESiteType.Unknown)
            return null;

        return SiteNames[(int)siteType];
    }
}
