/*
 * Holds a list of effect entries edited in the inspector and finds a prefab by an id string plus
 * an effect type. Each public lookup turns its skill, instant power-up or weapon enum into its
 * name with ToString and shares one linear search. That search returns the prefab of the first
 * entry matching both, or null when none matches.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using UnityEngine;

// Effect prefabs by skill, instant power-up or weapon id and effect type.
[CreateAssetMenu(fileName = "EffectsSettings", menuName = "Create effects settings")]
public class EffectsSettings : ScriptableObject
{
    [Serializable]
    public class EffectSettings
    {
        public string id;
        public EUpgradeType effectType;
        public GameObject prefab;
    }

    [SerializeField]
    private List<EffectSettings> effects = new List<EffectSettings>();

    public GameObject GetEffectForSkill(ESkillTreeNodeId skillId, EUpgradeType effectType)
    {
        return GetEffect(skillId.ToString(), effectType);
    }

    public GameObject GetEffectForINPWR(EInstantPowerupId instantPowerupId, EUpgradeType effectType)
    {
        return GetEffect(instantPowerupId.ToString(), effectType);
    }

    public GameObject GetEffectForWeapon(EWeaponId weaponId, EUpgradeType effectType)
    {
        return GetEffect(weaponId.ToString(), effectType);
    }

    private GameObject GetEffect(string id, EUpgradeType effectType)
    {
        // Ids compare exactly, case included, so an entry's id must equal the enum name, e.g.
        // "WP_Blaster". Where two entries share an id and type, the earlier one wins.
        EffectSettings settings = effects.Find(x => x.id == id && x.effectType == effectType);
        return settings != null ? settings.prefab : null;
    }
}
