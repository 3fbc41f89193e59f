/*
 * A robot specialization option whose icon sprite and color come from the element settings for its
 * element type. When selected, it raises its event with the localized description and its
 * specialization.
 */
using Talnotor.DataTemplates;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RobotSpecializationItem : SpecializationItem
{
    [Serializable]
    public class SelectedRobotSpecializationItemEvent : UnityEngine.Events.UnityEvent<string, ERobotSpecializationType>
    {
    }

    [SerializeField]
    private Image specializationIcon;

    [SerializeField]
    private ERobotSpecializationType specialization;

    [SerializeField]
    private EElementType elementType;

    [SerializeField]
    private ElementsSettings elementsSettings;

    [SerializeField]
    private SelectedRobotSpecializationItemEvent OnSelected;

    private void Start()
    {
        // The icon look is set once at Start, so changing elementType later does not update it.
        this.specializationIcon.sprite = this.elementsSettings.GetSprite(this.elementType);
        this.specializationIcon.color = this.elementsSettings.GetColor(this.elementType);
    }

    public override void OnItemSelected(bool value)
    {
        base.OnItemSelected(value);
        if (value)
        {
            // description holds a localization key, and listeners receive the translated text.
            string localizedString = LocalizationManager.GetLocalizedString(this.description);
            if (this.OnSelected != null)
            {
                this.OnSelected.Invoke(localizedString, this.specialization);
            }
        }
    }
}
