/*
 * A debug map panel that shows the map's current coordinates every frame and moves the map to
 * typed coordinates. It can also push the map position into TileManager and GPSManager as the
 * current location.
 */
using System.Globalization;
using MapzenGo.Models;
using UnityEngine;
using UnityEngine.UI;

public class CheatMap : MonoBehaviour
{
	public InputField latInputField;

	public InputField longInputField;

	public Text latText;

	public Text longText;

	private OnlineMaps map;

	private void Start()
	{
		this.map = OnlineMaps.instance;
	}

	private void Update()
	{
		this.latText.text = this.map.position.y.ToString();
		this.longText.text = this.map.position.x.ToString();
	}

	public void OnShowPosBtnClick()
	{
		float lng, lat;
		// Parsed with the invariant culture, so a dot decimal separator works under any device
		// locale; if either field fails to parse, the map does not move.
		if (float.TryParse(this.longInputField.text, NumberStyles.Float, CultureInfo.InvariantCulture, out lng)
			&& float.TryParse(this.latInputField.text, NumberStyles.Float, CultureInfo.InvariantCulture, out lat))
		{
			this.map.SetPosition((double)lng, (double)lat);
		}
	}

	public void OnSetPositionBtnClick()
	{
		// The vector holds the value shown as latitude in x and longitude in y; ShowMapByPos swaps
		// them back when calling SetPosition.
		Vector2 vector = new Vector2(this.map.position.y, this.map.position.x);
		TileManager.Instance.Reinit(vector);
		GPSManager.Instance.CurrentLocation = vector;
	}

	public void ShowMapByPos(Vector2 position)
	{
		OnlineMaps.instance.SetPosition((double)position.y, (double)position.x);
	}
}
