/*
 * Keeps a value between a minimum and maximum both as an absolute number and as a fraction of the
 * range, optionally snapped down to whole steps. Subclasses draw the value by overriding Init and
 * SetNrmProgress; Awake sets the default range of 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour
{
	[SerializeField]
	protected bool			discrete;
	protected float			range;
	[SerializeField]
	protected int			discreteStep	= 1;

	public float MinValue { get; protected set; }
	public float MaxValue { get; protected set; }
	public float AbsValue { get; protected set; }
	public float NrmValue { get; protected set; }
	public bool Discrete { get { return discrete; } set { discrete = value; } }
	public int DiscreteStep { get { return discreteStep; } set { discreteStep = value; } }

	public virtual void SetLimits(float min, float max)
	{
		// Limits may be given in either order; equal limits give a range of zero.
		this.MinValue = Mathf.Min(min, max);
		this.MaxValue = Mathf.Max(min, max);
		this.range = this.MaxValue - this.MinValue;
	}
	
	public virtual void SetNrmProgress(float value)
	{
		if (range > 0)
		{
			NrmValue = value;
			// Snaps down to the nearest multiple of discreteStep in absolute units: with range 10,
			// step 3 and value 0.5, step is 0.3, floor(1.67) is 1, so NrmValue is 0.3 and AbsValue
			// 3.
			if (discrete && discreteStep > 0)
			{
				float step = discreteStep / range;
				NrmValue = step * (Mathf.Floor(NrmValue / step));
			}
			// Only the absolute value is clamped; NrmValue keeps whatever fraction was passed in.
			AbsValue = Mathf.Clamp(MinValue + range * (NrmValue), MinValue, MaxValue);
		}
		else
		{
			// With a zero range the bar always reads as full.
			AbsValue = MaxValue;
			NrmValue = 1;
		}
	}

	public void SetAbsProgress(float value)
	{
		if (range > 0)
		{
			// Out-of-range input is clamped first: with limits 0 and 10, 15 becomes 10 and then
			// 1.0; with a zero range the call does nothing.
			float clamp = Mathf.Clamp(value, MinValue, MaxValue);
			SetNrmProgress((clamp - MinValue) / range);
		}
	}

	void Awake()
	{
		Init();
	}

	protected virtual void Init()
	{
		SetLimits(0, 1);
	}
}
