/*
 * Fills a skill icon view. The three-argument Init sets the skill sprite, frame colour and level
 * and hides the count, and the five-argument Init runs it first, then may put a weapon sprite in
 * place and shows the count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The icon of a skill or weapon with its level and uses left (none shown when unlimited).
public class CSSkillIconView : MonoBehaviour
{
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Image frameImage;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text countText;
    [SerializeField]
    private Color attackColor = Color.red;
    [SerializeField]
    private Color assistColor = Color.white;
    [SerializeField]
    private SkillsSettings skillsSettings;
    [SerializeField]
    private ItemsSettings itemsSettings;

    public void Init(string skillId, int level, int count, SkillsSettings.ESkillGroupType skillGroupType, string weaponId)
    {
        Init(skillId, level, skillGroupType);
        // A weapon id replaces the skill sprite set just before.
        if (weaponId != null)
        {
            iconImage.sprite = itemsSettings.GetWeaponIcon(weaponId);
        }
        // Only a negative count hides the text: -1 hides it, 0 shows "0".
        countText.gameObject.SetActive(count >= 0);
        countText.text = count.ToString();
    }

    public void Init(string skillId, int level, SkillsSettings.ESkillGroupType skillGroupType)
    {
        ESkillTreeNodeId id;
        // An id that does not parse as an ESkillTreeNodeId clears the sprite.
        iconImage.sprite = Enum.TryParse(skillId, out id) ? skillsSettings.GetSkillIcon(id) : null;
        // Any group other than Attack gets the assist colour.
        frameImage.color = skillGroupType == SkillsSettings.ESkillGroupType.Attack ? attackColor : assistColor;
        levelText.text = level.ToString();
        countText.gameObject.SetActive(false);
    }
}
