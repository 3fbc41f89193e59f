/*
 * Wraps one robot for the scrolling list together with display flags; Refresh makes whichever list
 * cell last drew this object redraw itself from it.
 */
using System;
using Talnotor.DataTemplates;
using Talnotor.Extensions;

public class DynamicListRobotData {
    public DynamicListRobotData() {
        IsEnabled       = true;
        IsHighlighted   = false;
        IsInteractible  = true;
    }

    public Robot        RobotData       { get; set; }
    public bool         IsEnabled       { get; set; }
    public bool         IsHighlighted   { get; set; }
    public bool         IsInteractible  { get; set; }
    public System.Action     onRefresh;

    public void Refresh() {
        onRefresh?.SafeInvoke();
    }
}
