using UnityEngine;

// Shell: the icon of a skill or weapon with its level and uses left.
public class CSSkillIconView : MonoBehaviour
{
    public void Init(string skillId, int level, int count, SkillsSettings.ESkillGroupType skillGroupType, string weaponId)
    {
    }

    public void Init(string skillId, int level, SkillsSettings.ESkillGroupType skillGroupType)
    {
    }
}
