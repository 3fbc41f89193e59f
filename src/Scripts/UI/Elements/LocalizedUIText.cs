/*
 * Keeps the sibling Text showing the localized string for the inherited key. The text is set in
 * Awake when localization is already ready, and again on every localization update.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(Text))]
public class LocalizedUIText : LocalizationObject
{
    private Text textComponent;

    protected override void Awake()
    {
        base.Awake();

        textComponent = GetComponent<Text>();

        if (LocalizationManager.IsReady)
        {
            UpdateText();
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        UpdateText();
    }

    protected virtual void UpdateText()
    {
        if (textComponent != null)
        {
            textComponent.text = LocalizationManager.GetLocalizedString(Key);
        }
    }
}
