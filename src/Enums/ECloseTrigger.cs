namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;

/// <summary>
/// The events that close an open menu.
/// </summary>
public enum ECloseTrigger
{
    ClickIn,
    ClickOut,
    ContextMouseOut,
    MouseOut
}
