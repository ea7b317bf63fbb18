namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;

/// <summary>
/// The event on the context element that opens the menu.
/// </summary>
public enum ETrigger
{
    Click,
    DbClick,
    RightClick,
    Over
}
