namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;

/// <summary>
/// The horizontal anchor point of the menu: an edge or the middle of the context element, or the cursor.
/// </summary>
public enum HReferentiel
{
    Left,
    Center,
    Right,
    Cursor
}
