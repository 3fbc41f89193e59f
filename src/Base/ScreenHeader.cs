/*
 * Shows a screen title and an icon that is either an instantiated prefab or a sprite. A null
 * prefab removes any instantiated icon and falls back to the sprite path, which in turn falls back
 * to defaultIcon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenHeader : MonoBehaviour
{
	[SerializeField]
	protected Text					titleText;
	[SerializeField]
	protected RectTransform			iconContainer;
	[SerializeField]
	protected Sprite				defaultIcon;
	[SerializeField]
	protected Image					iconImage;

	protected GameObject			instIcon;

	public void Set(string title, GameObject iconPrefab)
	{
		SetTitle(title);
		SetIcon(iconPrefab);
	}

	public virtual void SetTitle(string title)
	{
		titleText.text = title;
	}

	public virtual void SetIcon(GameObject iconPrefab)
	{
		if (iconPrefab != null)
		{
			// Any earlier instance is destroyed first, so at most one prefab icon lives under the
			// container.
			if (this.instIcon != null)
			{
				Destroy(instIcon);
				this.instIcon = null;
			}
			this.instIcon = Instantiate(iconPrefab, iconContainer);
			this.instIcon.SetActive(true);
			this.instIcon.transform.localScale = Vector3.one;
			this.instIcon.transform.localPosition = Vector3.zero;
		}
		else
		{
			if (this.instIcon != null)
			{
				Destroy(instIcon);
				this.instIcon = null;
			}
			// Passing null here resolves to defaultIcon in the sprite overload.
			SetIcon(defaultIcon);
		}
	}

	public virtual void SetIcon(Sprite icon, Vector2 size)
	{
		this.iconImage.sprite = icon;

		(this.iconImage.transform as RectTransform).sizeDelta = size;
		(this.iconImage.transform as RectTransform).anchoredPosition = new Vector2();

		this.iconImage.gameObject.SetActive(true);
	}

	public virtual void SetIcon(Sprite icon)
	{
		// The image is sized to the full texture in pixels, so a 64 by 32 texture gives a
		// sizeDelta of (64, 32); with no sprite and no default, nothing changes.
		icon = (icon == null) ? defaultIcon : icon;
		if (icon != null && icon.texture != null)
		{
			SetIcon(icon, new Vector2(icon.texture.width, icon.texture.height));
		}
	}
}
