/*
 * Counts a float of seconds down each frame and shows its whole part in a Text. When the count
 * reaches zero it fires endTimerEvent once and drops every listener, then hides itself unless
 * StartTimer asked not to.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BattleTimer : MonoBehaviour
{
	[SerializeField]
	private Text timeText;

	public UnityEvent endTimerEvent;

	private float currentTime = 0;
	private bool hideWhenEnd = true;

	// Use this for initialization
	void Start()
	{
		if (endTimerEvent == null)
			endTimerEvent = new UnityEvent();
	}

	// Update is called once per frame
	void Update()
	{
		if (currentTime > 0)
		{
			currentTime -= Time.deltaTime;
			// Listeners are removed right after the call, so each StartTimer needs fresh
			// subscriptions.
			if (currentTime <= 0)
			{
				currentTime = 0;
				UpdateTimeText();
				endTimerEvent.Invoke();
				endTimerEvent.RemoveAllListeners();

				if (hideWhenEnd)
					this.Hide();
			}
			else
			{
				UpdateTimeText();
			}
		}
	}

	public void StartTimer(float time, bool hideWhenEnd = true)
	{
		this.hideWhenEnd = hideWhenEnd;
		this.currentTime = time;
		UpdateTimeText();
	}

	public void StopTimer()
	{
		this.currentTime = 0;
		UpdateTimeText();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		StopTimer();
		gameObject.SetActive(false);
	}

	private void UpdateTimeText()
	{
		timeText.text = ((int)currentTime).ToString();

	}

}
