/*
 * Turns clicks on list items into a single selection that toggles. The clicked item is highlighted
 * and any earlier one is cleared, and a second click on the same item clears it. Subscribers of
 * onItemSelected get the resulting item or null, and a click sound plays.
 */
using System;
using System.Collections.Generic;
using Talnotor.Extensions;
using Talnotor.DataTemplates;
using UnityEngine;

public class RobotsListClickPanel : RobotsListPanel
{
    public event Action<RobotsListItem> onItemSelected;
    /// <summary>
    /// Returns the panel's own item list, not a copy.
    /// </summary>
    public List<RobotsListItem> Items
    {
        get { return robotItems; }
    }

    //
    // methods
	protected override void OnItemClicked(RobotsListItem robotItem)
    {
        if (robotItem == null)
            return;

        // Выделение выбранного робота
        if (selectedItem != null)
        {
            selectedItem.SetHighlighted(false);
        }

        // Clicking the item that is already selected deselects it, so listeners then receive null.
        if (selectedItem == robotItem)
            selectedItem = null;
        else
        {
            selectedItem = robotItem;
            selectedItem.SetHighlighted(true);
        }

        onItemSelected.SafeInvoke(selectedItem);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    /// <summary>
    /// Переключает состояние выбранного робота
    /// </summary>
    /// <param name="id">Уникальный айди выбираемого робота</param>
    /// <param name="state">Стейт. True - выбран, false -отменен</param>
    public override void SelectItem(string id, bool state)
    {
        base.SelectItem(id, state);
    }
}
