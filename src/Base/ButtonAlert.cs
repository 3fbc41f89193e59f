/*
 * Shows or hides a list of indicator images together to flag a button, starts them hidden on Awake
 * and keeps the current flag in Alerted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class ButtonAlert : MonoBehaviour
{
	[SerializeField]
	protected List<Image>		indImages		= new List<Image>();

	public bool Alerted { get; protected set; }

	protected virtual void Awake()
	{
		SetAlert(false);
	}

	public virtual void SetAlert(bool alerted)
	{
		Alerted = alerted;
		// Every listed image follows the same flag, so an empty list only updates Alerted.
		indImages.ForEach(x => x.gameObject.SetActive(alerted));
	}
}
