/*
 * The callback type for a click on an element item, given its element type.
 */
using Talnotor.DataTemplates;

public delegate void ElementItemClickAction(EElementType elementType);
