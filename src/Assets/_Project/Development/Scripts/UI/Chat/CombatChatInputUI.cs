/*
 * Chat input with an All/Team receiver picker built from two option rows in one container. When
 * collapsed, the container is normalHeight tall with the chosen row at sibling index 1; when
 * expanded, it is twice as tall. Each state rebinds both buttons. While collapsed, either button
 * expands the picker. While expanded, a button picks its receiver type and collapses, which also
 * refreshes the placeholder text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.Extensions;
using Talnotor.DataTemplates;
using Talnotor.Network;

public class CombatChatInputUI : ChatInputUI {
	[SerializeField]
	protected GameObject allOption;
	[SerializeField]
	protected GameObject teamOption;
	[SerializeField]
	protected Button allBtn;
	[SerializeField]
	protected Button teamBtn;
	[SerializeField]
	protected RectTransform optionsContainer;
	[SerializeField]
	protected GameObject optionsIndicator;
	[SerializeField]
	protected float normalHeight = 188;

	protected EReceiverType type = EReceiverType.All;

    public override EReceiverType Type { get { return type; } }

	protected void ExpandOptions() {
		// Example: with type Team, allOption goes to index 1 and teamOption to 2, putting the
		// chosen row last while expanded.
		allOption.transform.SetSiblingIndex(type != EReceiverType.All ? 1 : 2);
		teamOption.transform.SetSiblingIndex(type != EReceiverType.Team ? 1 : 2);
		optionsIndicator.SetActive(false);

		Vector2 v = optionsContainer.sizeDelta;
		// With the default normalHeight of 188 this gives 376.
		v.y = normalHeight * 2;
		optionsContainer.sizeDelta = v;

		// Listeners are cleared before adding, so each click runs one handler rather than every
		// handler from earlier toggles.
		allBtn.onClick.RemoveAllListeners();
		allBtn.onClick.AddListener(() => { 
			type = EReceiverType.All;
			CollapseOptions();
		});

		teamBtn.onClick.RemoveAllListeners();
		teamBtn.onClick.AddListener(() => { 
			type = EReceiverType.Team;
			CollapseOptions();
		});
	}

	protected void CollapseOptions() {
		allOption.transform.SetSiblingIndex(type != EReceiverType.All ? 2 : 1);
		teamOption.transform.SetSiblingIndex(type != EReceiverType.Team ? 2 : 1);

		Vector2 v = optionsContainer.sizeDelta;
		v.y = normalHeight;
		optionsContainer.sizeDelta = v;

		allBtn.onClick.RemoveAllListeners();
		allBtn.onClick.AddListener(() => { ExpandOptions(); });
		teamBtn.onClick.RemoveAllListeners();
		teamBtn.onClick.AddListener(() => { ExpandOptions(); });

		SetInputPlaceholder(null);
		
		optionsIndicator.SetActive(true);
	}

	protected override void Awake() {
		base.Awake();
		// Starts collapsed with All selected and both buttons bound to expand.
		CollapseOptions();
	}

	/// <summary>
	/// The argument is not read; the text comes from the current receiver type.
	/// </summary>
	public override void SetInputPlaceholder(string placeholderText = null) {
		var pt = input.placeholder as Text;
		if(pt != null) {
			// The key picks the All or Team wording, and BuildString combines it with the shared
			// placeholder string.
			string ph = type == EReceiverType.All ? "screen.combatchat.all.input.placeholder.text" : "screen.combatchat.team.input.placeholder.text";
			string plh = LocalizationManager.GetLocalizedString("screen.chat.input.placeholder.text");
			pt.text = LocalizationManager.BuildString(ph, plh);
		}
	}
}
