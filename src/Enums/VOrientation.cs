namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;

/// <summary>
/// The side toward which the menu opens from its anchor point, vertically.
/// </summary>
public enum VOrientation
{
    North,
    South,
    Center,
    None
}
