/*
 * An auxiliary specialization option that, when switched on, raises its serialized UnityEvent with
 * the specialization set in the inspector; switching off only updates the base visuals.
 */
using Talnotor.DataTemplates;
using System;
using UnityEngine;

public class AuxiliarySpecializationItem : SpecializationItem
{
    [Serializable]
    public class SelectedAuxiliarySpecializationItemEvent : UnityEngine.Events.UnityEvent<EPlayerSpecializationType>
    {
    }

    [SerializeField]
    private EPlayerSpecializationType specialization;

    [SerializeField]
    private SelectedAuxiliarySpecializationItemEvent OnSelected;

    public override void OnItemSelected(bool value)
    {
        base.OnItemSelected(value);
        if (value && this.OnSelected != null)
        {
            this.OnSelected.Invoke(this.specialization);
        }
    }
}
