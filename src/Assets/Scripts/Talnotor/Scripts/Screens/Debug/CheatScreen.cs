/*
 * A debug screen that toggles the cheat map panel, centers it on the GPS location when it opens,
 * and hides it before going back.
 */
using UnityEngine;

public class CheatScreen : IngameScreen
{
	public GameObject cheatMapScreen;

	public void OnShowMapBtnClick()
	{
		this.cheatMapScreen.SetActive(!this.cheatMapScreen.activeSelf);
		if (this.cheatMapScreen.activeSelf)
		{
			this.cheatMapScreen.GetComponentInChildren<CheatMap>().ShowMapByPos(GPSManager.Instance.CurrentLocation);
		}
	}

	public void OnBackBtnClick()
	{
		this.cheatMapScreen.SetActive(false);
		this.GoBack();
	}
}
