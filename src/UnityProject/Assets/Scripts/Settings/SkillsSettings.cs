/*
 * An asset of skill icons and instant power-up icons, found by id through IconConfig.Find,
 * ignoring case. Enum ids are looked up by member name, and no match gives null.
 */
using System.Collections.Generic;
using Talnotor.Configs;
using UnityEngine;

[CreateAssetMenu(fileName = "SkillsSettings", menuName = "Create skills settings")]
public class SkillsSettings : ScriptableObject
{
    public enum ESkillGroupType
    {
        Attack,
        Assist
    }

    public List<IconConfig> skills = new List<IconConfig>();
    public List<IconConfig> instantPowerups = new List<IconConfig>();

    /// <summary>
    /// ESkillTreeNodeId.None is looked up as the text None, so it gets an icon only if an entry has
    /// that id.
    /// </summary>
    public Sprite GetSkillIcon(ESkillTreeNodeId skillId)
    {
        return IconConfig.Find(skills, skillId.ToString());
    }

    public Sprite GetInstPwrIcon(string itemId)
    {
        return IconConfig.Find(instantPowerups, itemId);
    }

    public Sprite GetInstPwrIcon(EInstantPowerupId itemId)
    {
        return GetInstPwrIcon(itemId.ToString());
    }
}
