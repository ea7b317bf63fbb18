using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

/// <summary>
/// One row of a RowsIconMenu: the row is the context element of a menu that opens on hover, at
/// the row's right edge, and holds the rows of Content.SubContent.
/// </summary>
public class RowsIconMenuRow : AContextMenu
{
    private static readonly List<ECloseTrigger> RowCloseTrigger = new() { ECloseTrigger.ClickIn, ECloseTrigger.ClickOut };

    [Parameter]
    public RowsIconMenuContent Content {get;set;}

    [Parameter]
    public string StyleMenu {get;set;}

    private readonly List<RowsIconMenuRow> _subRows = new List<RowsIconMenuRow>();

    /// <summary>
    /// Hides every sub-row whose content Id differs from the one given.
    /// </summary>
    private async Task HideAll(string Id)
    {
        await Task.WhenAll(_subRows.Where(r => r.Content.Id != Id).Select(r => r.Hide()));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ContextMenu>(0);
        builder.AddComponentParameter(1, "Trigger", ETrigger.Over);
        builder.AddComponentParameter(2, "CloseTrigger", RowCloseTrigger);
        builder.AddComponentParameter(3, "HorizontalReferentiel", HReferentiel.Right);
        builder.AddComponentParameter(4, "VerticalReferentiel", VReferentiel.Top);
        builder.AddComponentParameter(5, "HorizontalOrientation", HOrientation.East);
        builder.AddComponentParameter(6, "VertialOrientation", VOrientation.South);
        builder.AddComponentParameter(7, "OnShow", OnShow);
        builder.AddComponentParameter(8, "TriggerDelay", TriggerDelay);
        builder.AddComponentParameter(9, "PositionMenuAuto", PositionMenuAuto);
        builder.AddComponentParameter(10, "Context", (RenderFragment)BuildRow);
        if (Content.SubContent?.Count > 0)
        {
            builder.AddComponentParameter(11, "Menu", (RenderFragment)BuildSubMenu);
        }
        // The inner ContextMenu becomes the target that the base Show, Hide and Toggle forward to.
        builder.AddComponentReferenceCapture(12, value => ContextMenu = (ContextMenu)value);
        builder.CloseComponent();
    }

    private void BuildRow(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", Content.Style);
        builder.AddAttribute(2, "class", Content.Class);
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Content.OnClick?.Invoke()));
        if (Content.Icon == RowsIconMenuContent.BlankSpace)
        {
            // An empty placeholder as wide as a fixed-width Font Awesome icon, so the label lines
            // up with the rows that have one.
            builder.OpenElement(4, "i");
            builder.AddAttribute(5, "style", "display: inline-block; width: 1.25em;");
            builder.CloseElement();
            builder.AddContent(7, " ");
        }
        else if (!string.IsNullOrEmpty(Content.Icon))
        {
            builder.OpenElement(8, "i");
            builder.AddAttribute(9, "class", Content.Icon);
            builder.CloseElement();
            builder.AddContent(10, " ");
        }
        builder.AddContent(11, Content.Label);
        builder.CloseElement();
    }

    private void BuildSubMenu(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", StyleMenu);
        foreach (var content in Content.SubContent)
        {
            builder.OpenComponent<RowsIconMenuRow>(2);
            builder.AddComponentParameter(3, "Content", content);
            builder.AddComponentParameter(4, "StyleMenu", StyleMenu);
            // Opening one sub-row closes its siblings, so only one submenu is visible at a time.
            builder.AddComponentParameter(5, "OnShow", EventCallback.Factory.Create(this, () => HideAll(content.Id)));
            builder.AddComponentParameter(6, "TriggerDelay", TriggerDelay);
            builder.AddComponentParameter(7, "PositionMenuAuto", PositionMenuAuto);
            builder.AddComponentReferenceCapture(8, value =>
            {
                _subRows.RemoveAll(r => r.Disposed);
                _subRows.Add((RowsIconMenuRow)value);
            });
            builder.CloseComponent();
        }
        builder.CloseElement();
    }
}
