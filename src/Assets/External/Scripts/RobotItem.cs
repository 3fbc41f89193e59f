/*
 * A simple row that shows a robot's Id as its title and can be shown or hidden.
 */
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

public class RobotItem : MonoBehaviour {
    public Text           titleText;
    protected     Robot robotData;

    // Use this for initialization
    private void Start() {}

    // Update is called once per frame
    private void Update() {}

    public void UpdateByData(Robot data) {
        robotData = data;
        // Null data is still stored, so GetData returns null, but the title keeps its old text.
        if (robotData == null) {
            return;
        }

        SetTitle(robotData.Id);
    }

    public void SetTitle(string text) {
        titleText.text = text;
    }

    public Robot GetData() {
        return robotData;
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
