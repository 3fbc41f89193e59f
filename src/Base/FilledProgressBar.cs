/*
 * Shows progress by setting an Image's horizontal fill amount instead of sliding the masked
 * foreground.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilledProgressBar : MaskedProgressBar
{
	protected override void Init()
	{
		base.Init();

		// With no assigned image, the Image on this same GameObject is used.
		if (foregroundImage == null)
		{
			foregroundImage = GetComponent<Image>();
		}

		if (foregroundImage != null)
		{
			// Fill settings only show when the Image type is Filled.
			foregroundImage.fillMethod = Image.FillMethod.Horizontal;
		}
	}

	protected override void OnProgressUpdated(float value)
	{
		if (foregroundImage != null)
		{
			foregroundImage.fillAmount = NrmValue;
		}
	}
}
