/*
 * Drives a colored selection marker. It has an active state with its own icon, plus ally or enemy
 * highlight colors layered over it. isActive decides whether removing a highlight hides the marker
 * or falls back to the active colors, and which sprite list gets recolored. Hiding clears both
 * flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectionMarker : MonoBehaviour 
{
	#region Fields

	[SerializeField] private Color ActiveColor;
	[SerializeField] private Color AllyColor;
	[SerializeField] private Color EnemyColor;

	[SerializeField] private Color ActiveBgColor;
	[SerializeField] private Color AllyBgColor;
	[SerializeField] private Color EnemyBgColor;

	[SerializeField] private List<SpriteRenderer> selectionPics = new List<SpriteRenderer>();
	[SerializeField] private List<SpriteRenderer> selfSelectionPics = new List<SpriteRenderer>();

	[SerializeField] private Animation anim;
	[SerializeField] private SpriteRenderer bgSprite;
	[SerializeField] private GameObject activeIcon;

	/// <summary>
	/// Set only by SetActiveSelection; while true, RemoveSelection restores the active colors
	/// instead of hiding.
	/// </summary>
	protected bool isActive = false;
	protected bool isTarget = false;

	#endregion
	
	#region Methods
		
	public void Hide()
	{
		// Guarded, so hiding an already hidden marker leaves the flags and activeIcon untouched.
		if (this.gameObject.activeSelf)
		{
			isActive = false;
			isTarget = false;
			this.gameObject.SetActive (false); 
			activeIcon.SetActive(false);
		}
	}

	public void SetActiveSelection(bool selection)
	{
		if (selection)
		{
			Show ();
			// isActive must be set before SetAllColors so that the self-selection sprites are the
			// ones recolored.
			isActive = selection;
			SetAllColors (ActiveColor, ActiveBgColor);
			activeIcon.SetActive (selection);
		}
		else
		{
			Hide ();
		}
	}

	public void SetAllySelection(bool selection)
	{
		if (selection) 
		{
			isTarget = true;
			Show ();
			SetAllColors (AllyColor, AllyBgColor);
		} 
		else 
		{
			RemoveSelection ();
		}
	}

	public void SetEnemySelection(bool selection)
	{
		if (selection) 
		{
			Show ();
			SetAllColors (EnemyColor, EnemyBgColor);
		} 
		else 
		{
			RemoveSelection ();
		}
	}

	/// <summary>
	/// Only switches the animation; colors and visibility stay as they are.
	/// </summary>
	public void SetTargetSelection(bool selected)
	{
		if (selected) 
		{
			anim.Play ("TargetedAnimation");
		} 
		else 
		{
			anim.Play ("SelectionMarkerAnimation");
		}
	}

	public void RemoveSelection()
	{
		isTarget = false;
		if (isActive)
		{
			SetAllColors (ActiveColor, ActiveBgColor);
		} 
		else 
		{
			Hide ();
		}
	}

	#endregion

	#region Service Methods

	void SetAllColors(Color color, Color bgColor)
	{
		// Only one of the two sprite lists is recolored, chosen by isActive; the background sprite
		// is recolored in both cases.
		if (isActive)
		{
			selfSelectionPics.ForEach
			(
				x => SetSpriteColor(x, color)
			);
		} 
		else 
		{
			selectionPics.ForEach
			(
				x => SetSpriteColor (x, color)
			);
		}

		SetSpriteColor (bgSprite, bgColor);
	}

	void SetSpriteColor(SpriteRenderer sr, Color color)
	{
		if (sr != null)
		{
			// Semi-transparent sprites keep their own alpha and take only the new hue; for example
			// a sprite at alpha 0.5 stays at 0.5 while its RGB becomes the new color's.
			if (sr.color.a < 1f) 
			{
				sr.color = new Color (color.r, color.g, color.b, sr.color.a);
			} 
			else 
			{
				sr.color = color;
			}
		}
	}

	void Show()
	{
		this.gameObject.SetActive (true);
	}

	#endregion
}
