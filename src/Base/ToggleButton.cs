/*
 * Links a Toggle to a ToggleGroup and swaps between on and off visuals when its value changes,
 * then re-raises the new value through onStateChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
	[SerializeField]
	protected Toggle toggle;
	[SerializeField] 
	protected ToggleGroup toggleGroup;
	[SerializeField]
	protected GameObject onState;
	[SerializeField]
	protected GameObject offState;

	public Toggle.ToggleEvent onStateChanged = new Toggle.ToggleEvent();

	public bool isOn
	{
		get { return this.toggle.isOn; }
		set { this.toggle.isOn = value; }
	}

	public bool interactable
	{
		get { return this.toggle.interactable; }
		set { this.toggle.interactable = value; }
	}

	protected virtual void Awake()
	{
		// The group set in the inspector on this component overrides the Toggle's own group.
		this.toggle.group = this.toggleGroup;
		this.toggle.onValueChanged.AddListener(OnToggleStateChanged);
	}

	/// <summary>
	/// Visuals only change when the Toggle raises onValueChanged, so setting isOn to its current
	/// value leaves them as they are.
	/// </summary>
	protected virtual void OnToggleStateChanged(bool state)
	{
		if (this.onState != null)
		{
			this.onState.SetActive(state);
		}
		if (this.offState != null)
		{
			this.offState.SetActive(!state);
		}
		this.onStateChanged.Invoke(state);
	}
}
