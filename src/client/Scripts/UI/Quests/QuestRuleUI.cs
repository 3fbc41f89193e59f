/*
 * Row for one quest rule: Set stores the rule and writes its counter, progress bar and done
 * toggle, then the title. The title is rewritten whenever LocalizationManager.onUpdate fires
 * between Start and OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates.Quests;

public class QuestRuleUI : MonoBehaviour
{
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text counterText;
	[SerializeField]
	private ProgressBar progressBar;
	[SerializeField]
	private Toggle doneToggle;

	protected QuestRule data;

	
	public void Set(QuestRule data) {
        this.data = data;

		// With null data the counter, bar and toggle keep their old values.
		if (data != null) {
            counterText.text = string.Format("{0}/{1}", data.Progress.Value, data.Progress.Max);
            progressBar.SetLimits(0, data.Progress.Max);
            progressBar.SetAbsProgress(data.Progress.Value);
            doneToggle.isOn = data.Done;
        }

        // Called directly, because Set can run right after Instantiate, before Start has
        // subscribed.
        OnLocleChanged();
	}

    protected virtual void OnLocleChanged()
    {
        if (data != null)
        {
            titleText.text = data.Title;
        }
    }

	private void Start() {
        LocalizationManager.onUpdate += OnLocleChanged;
	}

	private void OnDestroy() {
        LocalizationManager.onUpdate -= OnLocleChanged;
	}
}
