/*
 * Shows one GameObject while the Toggle on the same object is on and another while it is off.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
[DisallowMultipleComponent]
[ExecuteInEditMode]
public class ToggleGameObject : MonoBehaviour
{
	[SerializeField]
	protected Toggle			toggle;
	[SerializeField]
	protected GameObject		onState;
	[SerializeField]
	protected GameObject		offState;

	/// <summary>
	/// Swapping a state object does not apply the current toggle value; the new object only updates
	/// on the next change.
	/// </summary>
	public virtual void SetOnState(GameObject newState)
	{
		this.onState = newState;
	}

	public virtual void SetOffState(GameObject newState)
	{
		this.offState = newState;
	}

	protected virtual void Awake()
	{
		this.toggle = GetComponent<Toggle>();
		this.toggle.onValueChanged.AddListener(OnStateChanged);
	}

	/// <summary>
	/// Either object may be unset; the other is still updated.
	/// </summary>
	protected virtual void OnStateChanged(bool state)
	{
		if (this.onState != null)
		{
			this.onState.SetActive(state);
		}

		if (this.offState != null)
		{
			this.offState.SetActive(!state);
		}
	}
}
