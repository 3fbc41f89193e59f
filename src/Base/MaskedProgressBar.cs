/*
 * Shows progress by sliding the foreground image left inside a mask. Updates requested before the
 * end of the first frame are held back and applied by a coroutine, except in the editor, where
 * they apply at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MaskedProgressBar : ProgressBar
{
	[SerializeField]
	protected Image			foregroundImage;

	protected bool			readyToUse;
	protected bool			needUpdate;
	protected Vector2		OriginPos = Vector2.zero;
	protected Vector2		OriginSize = Vector2.zero;

	public override void SetNrmProgress(float value)
	{
		base.SetNrmProgress(value);

		// Before the first frame ends the layout size may not be final, so the update is only
		// flagged.
		if (this.readyToUse || Application.isEditor)
		{
			OnProgressUpdated(NrmValue);
		}
		else
		{
			needUpdate = true;
		}
	}

	/// <summary>
	/// The image moves left by the part still to fill: with width 200 and value 0.25, x becomes
	/// -200 * 0.75 = -150.
	/// </summary>
	protected virtual void OnProgressUpdated(float value)
	{
		if (this.foregroundImage != null)
		{
			RectTransform rt = (foregroundImage.transform as RectTransform);
			if (rt != null)
			{
				Vector2 pos = rt.anchoredPosition;
				Vector2 size = rt.rect.size;

				pos.x = -size.x * (1.0f - value);
				rt.anchoredPosition = pos;
			}
		}
	}

	private void Start()
	{
		StartCoroutine(DefferedUpdate());
	}

	private IEnumerator DefferedUpdate()
	{
		// Waits until layout has run this frame before marking the bar ready and applying any
		// pending value.
		yield return new WaitForEndOfFrame();
		readyToUse = true;
		if (foregroundImage != null)
		{
			RectTransform rt = foregroundImage.transform as RectTransform;
			OriginPos = rt.anchoredPosition;
			OriginSize = rt.sizeDelta;
		}
		if (needUpdate)
		{
			needUpdate = false;
			OnProgressUpdated(NrmValue);
		}
	}
}
