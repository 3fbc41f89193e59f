/// <summary>
/// Filter kinds, and the handler type that a filter click passes its kind to.
/// </summary>
public enum EFilterType
{
    Unknown,
    All
}

public delegate void FilterClickAction(EFilterType filterType);
