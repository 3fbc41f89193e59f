/*
 * An asset mapping upgrade ids to icons by the enum member's name, ignoring case; an id with no
 * entry gives null.
 */
using System.Collections.Generic;
using Talnotor.Configs;
using Talnotor.DataTemplates;
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradesSettings", menuName = "Create upgrades settings")]
public class UpgradesSettings : ScriptableObject
{
    public List<IconConfig> upgrades = new List<IconConfig>();

    public Sprite GetUpgradeIcon(EUpgradeId upgradeId)
    {
        return IconConfig.Find(upgrades, upgradeId.ToString());
    }
}
