/*
 * A collapsible debug panel: Toggle flips the panel, resizes the root and swaps the arrow text.
 * Start calls Toggle once, so the panel begins in the opposite of its scene state.
 */
using Talnotor.DataTemplates;
using Talnotor.Responses;
using UnityEngine;
using UnityEngine.UI;

public class DebugMenu : MonoBehaviour
{
	[SerializeField]
	private Button MenuBtn;
	[SerializeField]
	private Text MenuBtnText;
	[SerializeField]
	private GameObject RootPanel;
	[SerializeField]
	private GameObject DebugPanel;
	[SerializeField]
	private Vector2 DefaultSize;
	[SerializeField]
	private Vector2 ActiveSize;
	private bool isOpened
	{
		get
		{
			return this.DebugPanel.activeSelf;
		}
	}
	public void Start()
	{
		this.Toggle();
	}
	public void Toggle()
	{
		this.DebugPanel.SetActive(!this.isOpened);
		(this.RootPanel.transform as RectTransform).sizeDelta = (this.isOpened ? this.ActiveSize : this.DefaultSize);
		this.MenuBtnText.text = (this.isOpened ? ">>" : "<<");
	}
	public void GetAllRobots()
	{
		GameSparksManager.Instance.GetRobotsList(delegate(GetAllRobotsResponse x)
		{
			System.Collections.Generic.List<Robot> robotsList = x.GetRobotsList();
		});
	}
}
