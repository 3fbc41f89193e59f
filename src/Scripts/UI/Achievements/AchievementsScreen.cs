/*
 * Builds the achievements list from a pool of row items. Init walks every EAchievementsId except
 * WRONG_ID, reuses existing rows in order, creates rows only when the pool runs short and hides
 * any surplus. A row is marked earned when the player's achievement list contains the id's name.
 * After a one-frame delay the top and bottom fades are updated, and they also follow every scroll
 * change.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Talnotor.DataTemplates.Profile;

public class AchievementsScreen : IngameScreen
{
    [SerializeField]
    private GameObject itemPrefab;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private Image topFade;
    [SerializeField]
    private Image botFade;
    [SerializeField]
    private float normalizeFadeLimit = 0.015f;

    private List<AchievementItem> items = new List<AchievementItem>();

    void Start()
    {
        scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
    }

    public override void Init()
    {
        int index = 0;
        foreach (var achievementId in Enum.GetValues(typeof(EAchievementsId)))
        {
            EAchievementsId achievementIdParsed = (EAchievementsId)achievementId;

            if (achievementIdParsed == EAchievementsId.WRONG_ID)
                continue;

            if (index < items.Count)
            {
                items[index].gameObject.SetActive(true);
                bool isEarned = false;
                if (GameData.Instance.PlayerData != null && GameData.Instance.PlayerData.Achievements != null)
                    isEarned = GameData.Instance.PlayerData.Achievements.Contains(achievementIdParsed.ToString());
                items[index].UpdateByData(achievementIdParsed, isEarned);
            }
            else
            {
                AchievementItem item = AddItem();
                bool isEarned = false;
                if (GameData.Instance.PlayerData != null && GameData.Instance.PlayerData.Achievements != null)
                    isEarned = GameData.Instance.PlayerData.Achievements.Contains(achievementIdParsed.ToString());
                item.UpdateByData(achievementIdParsed, isEarned);
                items.Add(item);
            }
            index++;
        }

        if (index < items.Count)
        {
            for (int i = index; i < items.Count; i++)
            {
                items[i].gameObject.SetActive(false);
            }
        }

        // The coroutine is started by name, so renaming LateInit breaks this call without a
        // compile error.
        StartCoroutine("LateInit");
    }

    private IEnumerator LateInit()
    {
        // Waits one frame so the scroll rect reflects the rows just added or hidden before the
        // fades are computed.
        yield return null;
        OnScrollValueChanged(Vector2.one);
    }

    private AchievementItem AddItem()
    {
        AchievementItem item = Instantiate(itemPrefab, scrollRect.content, false).GetComponent<AchievementItem>();
        item.gameObject.transform.SetParent(scrollRect.content);
        item.gameObject.transform.localScale = Vector3.one;

        return item;
    }

    void OnScrollValueChanged(Vector2 v)
    {
        Color topFadeColor = topFade.color;
        // Alpha grows with distance from the top. verticalNormalizedPosition is 1 at the top, so
        // with a limit of 0.015 the alpha is 0 there, about 0.67 at 0.99 and 1 from 0.985 down.
        // The bottom fade mirrors this from the bottom end.
        topFadeColor.a = (1 - scrollRect.verticalNormalizedPosition)/normalizeFadeLimit;
        topFade.color = topFadeColor;

        Color botFadeColor = botFade.color;
        botFadeColor.a = scrollRect.verticalNormalizedPosition / normalizeFadeLimit;
        botFade.color = botFadeColor;
    }
}
