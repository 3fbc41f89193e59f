/*
 * Expandable entry for one quest that shows its progress, title and description, plus rule rows
 * and nested sub-quest entries, all placed in rulesContainer. Set rebuilds rules and sub-quests by
 * reusing child rows by index. Sub-quests are created from the owning QuestsScreen's prefab, so
 * Init must run before Set. Expanding resizes the container, either at once or over a short
 * coroutine, and an expanding child raises onStateChanged so that its parent resizes instantly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.Extensions;
using Talnotor.DataTemplates.Quests;

public class QuestsElementUI : MonoBehaviour
{
	[SerializeField]
	private QuestRuleUI rulePrefab;
	[SerializeField]
	private Image iconImage;
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text counterText;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Button expanderButton;
	[SerializeField]
	private Toggle doneToggle;
	[SerializeField]
	private ProgressBar progressBar;
	[SerializeField]
	private RectTransform rulesContainer;

    public Action<QuestsElementUI> onStateChanged;


    public bool isExpanded
    {
        get;
        protected set;
    }

    private Coroutine expandAnim;
    private QuestsScreen owner;
    private Quest quest;
    private List<QuestsElementUI> subQuests = new List<QuestsElementUI>();
	private List<QuestRuleUI> rules = new List<QuestRuleUI>();


    private void Awake()
    {
        expanderButton.onClick.AddListener(OnExpanderClick);
    }

	private void Start() {
        LocalizationManager.onUpdate += OnLocaleChanged;
	}

	private void OnDestroy() {
        LocalizationManager.onUpdate -= OnLocaleChanged;
	}

    public virtual void Init(QuestsScreen owner)
    {
        this.owner = owner;
    }

    public void Set(Quest data) {
        quest = data;

		if (data != null) {
            doneToggle.isOn = data.Done;
            counterText.text = string.Format("{0}/{1}", data.Progress.Value, data.Progress.Max);
            progressBar.SetLimits(0, data.Progress.Max);
            progressBar.SetAbsProgress(data.Progress.Value);   

            SetRules(data.Rules);
            // A quest without Data counts as having no sub-quests, which destroys any sub-quest
            // rows left from an earlier quest.
            SetSubQuests(data.Data != null ? data.Data.SubQuests : new List<Quest>());
        }

        OnLocaleChanged();
	}

    protected virtual void OnLocaleChanged()
    {
        if (quest != null)
        {
            titleText.text = quest.Title;
            descriptionText.text = quest.Description;
        }
    }

	protected void SetRules(List<QuestRule> list)
    {
		// Surplus rows are removed from the front, then the rest are reassigned by index. Example:
		// with 5 rows and 3 rules, rows 0 and 1 are destroyed and the remaining three get rules 0
		// to 2. A null list throws here.
		while (rules.Count > list.Count) {
			Destroy(rules[0].gameObject);
			rules.RemoveAt(0);
		}
		for (int i = 0; i < list.Count; i++) {
			if (i < rules.Count) {
				rules[i].Set(list[i]);
			} else {
                QuestRuleUI item = Instantiate(rulePrefab, rulesContainer);
                item.Set(list[i]);
                rules.Add(item);
            }
		}
    }

    protected void SetSubQuests(List<Quest> list)
    {
		while (subQuests.Count > list.Count) {
			Destroy(subQuests[0].gameObject);
			subQuests.RemoveAt(0);
		}
		for (int i = 0; i < list.Count; i++) {
			if (i < subQuests.Count) {
				subQuests[i].Set(list[i]);
			} else {
                QuestsElementUI item = Instantiate(owner.QuestItemPrefab, rulesContainer);
                item.Init(owner);
				item.Set(list[i]);
				// Whenever the child expands, this element reapplies its own current state
				// instantly, so its height takes in the child's new height.
				item.onStateChanged += x => SetExpanded(isExpanded, true);
				subQuests.Add(item);
			}
		}
    }

	public void SetExpanded(bool expanded, bool instant = false)
    {
        isExpanded = expanded;
		// Only expanding notifies, and it does so before the resize; collapsing tells the parent
		// nothing.
		if (isExpanded) {
            onStateChanged.SafeInvoke(this);
		}
		float height = !isExpanded ? 0f : GetExpandedHeight();
		if (instant) {
			rulesContainer.sizeDelta = new Vector2(rulesContainer.sizeDelta.x, height);
		} else {
			if (expandAnim != null) {
				StopCoroutine(expandAnim);
			}
            // A running animation is stopped first, so that two coroutines never drive the height
            // at once.
            expandAnim = StartCoroutine(ExpandAnimation(height, 3));
		}
    }

    private IEnumerator ExpandAnimation(float height, float time)
    {
		float x = rulesContainer.sizeDelta.x;
		float y = rulesContainer.sizeDelta.y;
		// step is the change per frame. Example: going from 0 to 90 with time 3 gives a step of
		// 30, so 90 is reached after three frames.
		float step = Mathf.Abs(height - y) / time;
		while (y != height) {
			yield return new WaitForEndOfFrame();
			y = Mathf.MoveTowards(y, height, step);
			rulesContainer.sizeDelta = new Vector2(x, y);
		}
		expandAnim = null;
    }

	protected void OnExpanderClick() {
		SetExpanded(!isExpanded, true);
	}

    /// <summary>
    /// Returns 0 when collapsed. When expanded it adds the current heights of the sub-quest rows,
    /// the heights of the rule rows and each sub-quest's own expanded height. Example: two
    /// collapsed sub-quest rows of 50 and one rule row of 30 give 100 + 30 + 0 + 0 = 130.
    /// </summary>
    public float GetExpandedHeight()
    {
		float h = 0;
		if (isExpanded) {
			// Aggregate without a seed throws on an empty sequence, which is why the count is
			// checked first.
			if (subQuests.Count > 0) {
				h = subQuests.Select(x => (x.transform as RectTransform).sizeDelta.y).Aggregate((a, b) => a + b);
			}
			for (int i = 0; i < rules.Count; ++i) {
				h += (rules[i].transform as RectTransform).sizeDelta.y;
			}
			for (int i = 0; i < subQuests.Count; ++i) {
				h += subQuests[i].GetExpandedHeight();
			}
		}
		return h;
    }
}
