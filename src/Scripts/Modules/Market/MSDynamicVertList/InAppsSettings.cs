/*
 * Asset with icon entries for in-app products; GetInAppIcon looks one up by id through
 * IconConfig.Find.
 */
using System.Collections.Generic;
using Talnotor.Configs;
using UnityEngine;

[CreateAssetMenu(fileName = "InAppsSettings", menuName = "Create in-apps settings")]
public class InAppsSettings : ScriptableObject
{
    public List<IconConfig> inApps = new List<IconConfig>();

    public Sprite GetInAppIcon(string inAppId)
    {
        return IconConfig.Find(inApps, inAppId);
    }
}
