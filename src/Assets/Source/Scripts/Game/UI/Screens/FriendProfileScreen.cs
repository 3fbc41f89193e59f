/*
 * A friend's profile screen with stage, name and win and loss fields; the achievements button
 * opens the achievements screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendProfileScreen : IngameScreen
{
	[SerializeField] private Text playerStageText;
	[SerializeField] private Text playerNameText;
	[SerializeField] private Text wonValueText;
	[SerializeField] private Text lostValueText;

	void Start()
	{
	}


	void Update()
	{
	}

	public override void Init()
	{
	}

	public void OnChatBtnClick()
	{
	}

	public void OnAchievementsBtnClick()
	{
		ScreensManager.ShowScreen(EScreenType.AchievementsScreen);
	}
}
