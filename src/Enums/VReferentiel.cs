namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;

/// <summary>
/// The vertical anchor point of the menu: an edge or the middle of the context element, or the cursor.
/// </summary>
public enum VReferentiel
{
    Top,
    Middle,
    Bottom,
    Cursor
}
