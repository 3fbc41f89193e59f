/*
 * Turns a skill, power-up or weapon id plus an upgrade type into a visual effect placed under each
 * affected robot. PlayEffect picks the prefab from the serialized EffectsSettings by the id's
 * prefix. It takes an instance from the "EffectsPool" spawn pool when Start found one, or
 * instantiates the prefab otherwise. Each instance goes to PlayEffectOnRobot, which moves it to
 * ground level and starts it. The static Instance set in Awake is how EffectController reaches the
 * same pool again to despawn itself.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using Talnotor.DataTemplates;
using UnityEngine;

public class AnimationBattleController : MonoBehaviour
{
    /// <summary>
    /// The prefixes are matched only at index 0, and the full id, prefix included, is then parsed
    /// as an enum member name.
    /// </summary>
    private const string PREFIX_SKILL = "SK_";
    private const string PREFIX_WEAPON = "WP_";
    private const string PREFIX_POWER_UP = "INPWR_";

    private static AnimationBattleController instance;

    public static AnimationBattleController Instance
    {
        get
        {
            return instance;
        }
        private set
        {
            instance = value;
        }
    }

    [SerializeField] private EffectsSettings effectsSettings;
    [SerializeField] private Transform effectsPoolTransform;
    [SerializeField] private float groundPositionY;

    public SpawnPool EffectsPool;
    public List<EffectController> EffectsPoolList = new List<EffectController>();

    private void Awake()
    {
        // Only the first controller to wake becomes Instance; any later one stays in the scene but
        // is never returned by Instance.
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        // TryGetValue leaves EffectsPool null when no pool of that name is registered, which makes
        // PlayEffect fall back to Instantiate and StopEffect to SetActive(false).
        PoolManager.Pools.TryGetValue("EffectsPool", out EffectsPool);
    }

    /// <summary>
    /// When targetRobots is null the effect plays on the caster; otherwise one effect plays per
    /// target and casterRobot is not used.
    /// </summary>
    public void PlayEffect(string skillId, EUpgradeType effectType, BattleRobot casterRobot, BattleRobot[] targetRobots = null)
    {
        GameObject prefab = null;

        try
        {
            // An id with none of the three prefixes never reaches Enum.Parse; it leaves prefab
            // null and is reported by the null check below, not by the catch.
            if (skillId.IndexOf(PREFIX_SKILL) == 0)
            {
                prefab = effectsSettings.GetEffectForSkill((ESkillTreeNodeId)Enum.Parse(typeof(ESkillTreeNodeId), skillId), effectType);
            }
            else if (skillId.IndexOf(PREFIX_POWER_UP) == 0)
            {
                prefab = effectsSettings.GetEffectForINPWR((EInstantPowerupId)Enum.Parse(typeof(EInstantPowerupId), skillId), effectType);
            }
            else if (skillId.IndexOf(PREFIX_WEAPON) == 0)
            {
                prefab = effectsSettings.GetEffectForWeapon((EWeaponId)Enum.Parse(typeof(EWeaponId), skillId), effectType);
            }
        }
        catch (ArgumentException)
        {
            // Enum.Parse throws ArgumentException when the id is not a member name; after logging,
            // prefab is still null, so the method also returns at the check below.
            Debug.LogError("Error parse skillId = "+ skillId);
        }

        if (prefab == null)
        {
            Debug.LogError("Not correct settings: prefab == null for skillId = " + skillId + " effectType = " + effectType);
            return;
        }

        GameObject effect = null;
        if (EffectsPool != null)
        {
            effect = EffectsPool.Spawn(prefab, effectsPoolTransform).gameObject;
        }
        else
        {
            effect = Instantiate(prefab, effectsPoolTransform);
        }

        if (targetRobots == null)
        {
            PlayEffectOnRobot(effect, casterRobot);
            Debug.LogFormat("<color=white>Effect started!</color> Skill ID: <color=white>{0}</color>. Effect Type: <color=white>{1}</color>. Robot ID: <color=white>{2}</color>",
                skillId, effectType, casterRobot.RobotData.RobotId);
        }
        else
        {
            // The instance spawned above serves the first target, and every further target gets a
            // fresh one, so N targets end with N instances.
            int count = 0;
            foreach (var robot in targetRobots)
            {
                count++;
                if (count > 1)
                {
                    effect = EffectsPool != null ? EffectsPool.Spawn(prefab, effectsPoolTransform).gameObject : Instantiate(prefab, effectsPoolTransform);
                }
                PlayEffectOnRobot(effect, robot);
                Debug.LogFormat("<color=white>{2}.Effect started!</color> Skill ID: <color=white>{0}</color>. Effect Type: <color=white>{1}</color>Robot ID:<color=white>{3}</color>",
                    skillId, effectType, count, robot.RobotData.RobotId);
            }
        }
    }

    private void PlayEffectOnRobot(GameObject effect, BattleRobot robot)
    {
        // Turning the object off and on again re-runs its enable logic at the new position, which
        // matters for instances reused from the pool.
        effect.SetActive(false);
        // Only X and Z follow the robot; Y is pinned to groundPositionY, so the effect sits on the
        // ground whatever the robot's height.
        effect.transform.position = new Vector3(robot.transform.position.x, groundPositionY, robot.transform.position.z);
        // Opponent robots get the effect turned 180 degrees around Y, so it faces the other way
        // from the player's own robots.
        effect.transform.rotation = robot.IsMyRobot ? Quaternion.identity : Quaternion.Euler(0, 180, 0);
        effect.SetActive(true);
        effect.GetComponent<EffectController>().StartEffect();
    }
}
