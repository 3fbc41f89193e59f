/*
 * Binds the AR instructions "don't show again" toggle to GameData: Init loads the stored flag into
 * the toggle, and each state change writes it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class ARInstructionsScreen : IngameScreen
{
    [SerializeField]
    private Toggle showAgainToggle;

    void Start()
    {
    }

    void Update()
    {

    }

    public override void Init()
    {
        showAgainToggle.isOn = GameData.Instance.IsDontShowAgainARInstructions;
    }

    public void OnShowAgainStateChange()
    {
        GameData.Instance.IsDontShowAgainARInstructions = showAgainToggle.isOn;
    }
}
