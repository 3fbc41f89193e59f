/*
 * Maps achievement ids to icon sprites in an editable asset; each lookup returns the first
 * matching entry's icon, or null when none matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "AchievementsSettings", menuName = "Create ui achievements settings")]
public class AchievementsSettings : ScriptableObject
{
    [Serializable]
    public class AchievementSettings
    {
        public EAchievementsId achievementId;
        public Sprite icon;
    }

    [SerializeField]
    private List<AchievementSettings> achievements = new List<AchievementSettings>();

    public Sprite GetAchievementIcon(EAchievementsId achievementId)
    {
        AchievementSettings ach = achievements.Find(x => x.achievementId == achievementId);
        if (ach != null)
        {
            return ach.icon;
        }
        return null;
    }

    public Sprite GetAchievementIcon(string strAchievementId)
    {
        // Case-sensitive; throws for text that cannot be parsed as an EAchievementsId, and an
        // undefined numeric value finds no entry.
        EAchievementsId achievementId = (EAchievementsId)Enum.Parse(typeof(EAchievementsId), strAchievementId);

        return GetAchievementIcon(achievementId);
    }
}
