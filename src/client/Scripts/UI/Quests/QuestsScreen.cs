/*
 * Screen that lists active quests. Show subscribes UpdateQuests to QuestManager's update, add and
 * complete events and then builds the list, and Hide removes those subscriptions, so Show and Hide
 * must come in pairs or handlers pile up.
 */
using System.Collections.Generic;
using UnityEngine;
using Talnotor.Extensions;
using Talnotor.DataTemplates.Quests;

public class QuestsScreen : IngameScreen
{
	[SerializeField]
	private QuestsElementUI questPrefab;
	[SerializeField]
    private RectTransform container;

    /// <summary>
    /// Nested QuestsElementUI rows read this to create their sub-quest entries from the same
    /// prefab.
    /// </summary>
    public QuestsElementUI QuestItemPrefab
    {
        get { return questPrefab; }
    }

    private List<QuestsElementUI> quests = new List<QuestsElementUI>();

    public override void Show()
    {
        base.Show();
        QuestManager.Instance.onQuestUpdated += UpdateQuests;
        QuestManager.Instance.onQuestAdded += UpdateQuests;
        QuestManager.Instance.onQuestCompleted += UpdateQuests;
        UpdateQuests();        
    }

    public override void Hide()
    {
        QuestManager.Instance.onQuestUpdated -= UpdateQuests;
        QuestManager.Instance.onQuestAdded -= UpdateQuests;
        QuestManager.Instance.onQuestCompleted -= UpdateQuests;
        base.Hide();
    }

	protected void UpdateQuests(List<Quest> list = null) {
        // The event argument is replaced by ActiveQuests, so each event redraws the whole active
        // list, reusing rows by index and destroying surplus rows from the front.
        list = QuestManager.Instance.ActiveQuests;
        while (quests.Count > list.Count) {
			Destroy(quests[0].gameObject);
			quests.RemoveAt(0);
		}
		for (int i = 0; i < list.Count; i++) {
			if (i < quests.Count) {
				quests[i].Set(list[i]);
			} else {
                QuestsElementUI item = Instantiate(questPrefab, container);
                item.Init(this);
				item.Set(list[i]);
				quests.Add(item);
			}
		}
	}
}
