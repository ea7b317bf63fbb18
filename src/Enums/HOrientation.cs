namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;

/// <summary>
/// The side toward which the menu opens from its anchor point, horizontally.
/// </summary>
public enum HOrientation
{
    West,
    East,
    Center,
    None
}
