/*
 * Shows one achievement row. UpdateByData fills the icon, title and description from the
 * achievements settings and localization, then SetIsEarned switches between the earned look and
 * the faded, tinted one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour
{
    [SerializeField]
    protected Image titleIcon;
    [SerializeField]
    protected Image achievementIcon;
    [SerializeField]
    protected Image fadeImage;
    [SerializeField]
    protected Text titleText;
    [SerializeField]
    protected Text goalText;
    [SerializeField]
    private AchievementsSettings achievementsSettings;
    [SerializeField]
    protected Color disableColor;

    void Start()
    {

    }

    void Update()
    {

    }

    public void UpdateByData(string strAchievementId, bool isEarned = false)
    {
        achievementIcon.sprite = achievementsSettings.GetAchievementIcon(strAchievementId);
        // Keys are built from the lower-cased id, so an id ABC_DEF reads achiev.abc_def.name. The
        // description uses either .earned_description or .pre_earned_description.
        titleText.text = LocalizationManager.GetLocalizedString(string.Format("achiev.{0}.name", strAchievementId.ToLower()));
        SetIsEarned(isEarned);

        if (isEarned)
            goalText.text = LocalizationManager.GetLocalizedString(string.Format("achiev.{0}.earned_description", strAchievementId.ToLower()));
        else
            goalText.text = LocalizationManager.GetLocalizedString(string.Format("achiev.{0}.pre_earned_description", strAchievementId.ToLower()));
    }

    public void UpdateByData(EAchievementsId achievementId, bool isEarned = false)
    {
        UpdateByData(achievementId.ToString(), isEarned);
    }

    public void SetIsEarned(bool value)
    {
        // The fade overlay shows only for unearned items; earned ones get a white title icon and
        // text, others the inspector disableColor.
        fadeImage.gameObject.SetActive(!value);
        if (value)
        {
            titleIcon.color = Color.white;
            titleText.color = Color.white;
        }
        else
        {
            titleIcon.color = disableColor;
            titleText.color = disableColor;
        }
    }
}
