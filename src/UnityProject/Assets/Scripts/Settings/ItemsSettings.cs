/*
 * An asset of weapon, power-up and robot part icons. Each list is searched by IconConfig.Find,
 * which ignores case; an id with no entry gives null.
 */
using System.Collections.Generic;
using Talnotor.Configs;
using UnityEngine;

[CreateAssetMenu(fileName = "ItemsSettings", menuName = "Create items settings")]
public class ItemsSettings : ScriptableObject
{
    public List<IconConfig> weapons = new List<IconConfig>();
    public List<IconConfig> powerups = new List<IconConfig>();
    public List<IconConfig> roboParts = new List<IconConfig>();

    public Sprite GetWeaponIcon(string itemId)
    {
        return IconConfig.Find(weapons, itemId);
    }

    /// <summary>
    /// The enum overload looks up the member's name, so entries must use the enum names, in any
    /// case.
    /// </summary>
    public Sprite GetWeaponIcon(EWeaponId weaponId)
    {
        return GetWeaponIcon(weaponId.ToString());
    }

    public Sprite GetPowerupIcon(string itemId)
    {
        return IconConfig.Find(powerups, itemId);
    }

    public Sprite GetRoboPartIcon(string partId)
    {
        return IconConfig.Find(roboParts, partId);
    }
}
