/*
 * Builds an icon menu whose dropdown is a column of rows, one RowsIconMenuRow for each entry in
 * Content. It renders an IconMenu, forwards its own trigger, placement and callback parameters to
 * it, and captures that IconMenu into ContextMenu, so the inherited Toggle, Show and Hide act on
 * it. Showing any row closes every other row, so at most one row's submenu stays open.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

public class RowsIconMenu : AContextMenu
{
    [Parameter]
    public string Style {get;set;}
    [Parameter]
    public string Class {get;set;}

    [Parameter]
    public string FaIcon {get;set;}
    
    [Parameter]
    public string StyleMenu {get;set;} = "background-color: white; border: 1px solid #a8a8a8";

    [Parameter]
    public List<RowsIconMenuContent> Content {get;set;} = new List<RowsIconMenuContent>();
    /// <summary>
    /// Collects row instances through reference capture, and HideAll reads it to close rows.
    /// </summary>
    private readonly List<RowsIconMenuRow> _rows = new List<RowsIconMenuRow>();

    /// <summary>
    /// Write-only: each reference capture appends, after dropping the rows already taken off the
    /// page.
    /// </summary>
    private RowsIconMenuRow Row
    {
        set
        {
            _rows.RemoveAll(r => r.Disposed);
            _rows.Add(value);
        }
    }

    private async Task HideAll(string Id = "")
    {
        // Hides every row whose Content.Id differs from Id, all at once. The row that has that Id
        // is left alone.
        await Task.WhenAll(_rows.Where(r => r.Content.Id != Id).Select(r => r.Hide()));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<IconMenu>(0);
        builder.AddComponentParameter(1, "FaIcon", FaIcon);
        builder.AddComponentParameter(2, "HorizontalReferentiel", HorizontalReferentiel);
        builder.AddComponentParameter(3, "VerticalReferentiel", VerticalReferentiel);
        builder.AddComponentParameter(4, "VertialOrientation", VertialOrientation);
        builder.AddComponentParameter(5, "HorizontalOrientation", HorizontalOrientation);
        builder.AddComponentParameter(6, "Style", Style);
        builder.AddComponentParameter(7, "Class", Class);
        builder.AddComponentParameter(8, "Trigger", Trigger);
        builder.AddComponentParameter(9, "CloseTrigger", CloseTrigger);
        builder.AddComponentParameter(10, "OnShow", EventCallback.Factory.Create(this, OnShow));
        builder.AddComponentParameter(11, "OnHide", EventCallback.Factory.Create(this, OnHide));
        builder.AddComponentParameter(12, "TriggerDelay", TriggerDelay);
        builder.AddComponentParameter(13, "PositionMenuAuto", PositionMenuAuto);
        // The dropdown body goes in as the IconMenu's ChildContent. Each row shares StyleMenu,
        // TriggerDelay and PositionMenuAuto with the outer menu.
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(menuBuilder =>
        {
            menuBuilder.OpenElement(15, "div");
            menuBuilder.AddAttribute(16, "style", StyleMenu);
            foreach (var content in Content)
            {
                menuBuilder.OpenComponent<RowsIconMenuRow>(17);
                menuBuilder.AddComponentParameter(18, "Content", content);
                menuBuilder.AddComponentParameter(19, "StyleMenu", StyleMenu);
                // The lambda captures the current content, so each row's OnShow spares that same
                // row when it hides the others.
                menuBuilder.AddComponentParameter(20, "OnShow", EventCallback.Factory.Create(this, () => HideAll(content.Id)));
                menuBuilder.AddComponentParameter(21, "TriggerDelay", TriggerDelay);
                menuBuilder.AddComponentParameter(22, "PositionMenuAuto", PositionMenuAuto);
                menuBuilder.AddComponentReferenceCapture(23, value => Row = (RowsIconMenuRow)value);
                menuBuilder.CloseComponent();
            }
            menuBuilder.CloseElement();
        }));
        // Makes the rendered IconMenu the menu that the inherited Toggle, Show and Hide forward
        // to.
        builder.AddComponentReferenceCapture(24, value => ContextMenu = (IconMenu)value);
        builder.CloseComponent();
    }
}
