using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

/// <summary>
/// Placed once by the host on its page or layout: draws every open menu, above a transparent
/// background layer that takes the clicks, moves and wheel events outside the menus.
/// </summary>
public class ContextMenuContainer : ComponentBase
{
    /// <summary>
    /// The z-index of an open context element: the background layer lies just below it and the
    /// menus just above.
    /// </summary>
    public const int ContextBackgroundZIndex = 1000;

    [Inject]
    private IContextMenuService ContextMenuService { get; set; }

    private readonly List<ContextMenu> _menus = new();

    protected override void OnInitialized()
    {
        ContextMenuService.Container = this;
    }

    public bool Exists(ContextMenu menu)
    {
        return _menus.Contains(menu);
    }

    public void AddMenu(ContextMenu menu)
    {
        _menus.Add(menu);
        StateHasChanged();
    }

    public void RemoveMenu(ContextMenu menu)
    {
        _menus.Remove(menu);
        StateHasChanged();
    }

    /// <summary>
    /// Runs the handler of each open menu in turn, over a copy, since a handler may close its menu.
    /// </summary>
    private async Task ForEachMenu(Func<ContextMenu, Task> handler)
    {
        foreach (var menu in _menus.ToList())
        {
            await handler(menu);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_menus.Count == 0)
        {
            return;
        }
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", $"position: fixed; inset: 0; z-index: {ContextBackgroundZIndex - 1};");
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, args => ForEachMenu(menu => menu.OnClickOut(args))));
        builder.AddAttribute(3, "onmousemove", EventCallback.Factory.Create<MouseEventArgs>(this, () => ForEachMenu(menu => menu.OnMouseMove())));
        builder.AddAttribute(4, "onwheel", EventCallback.Factory.Create<WheelEventArgs>(this, args => ForEachMenu(menu => menu.OnWheel(args))));
        builder.CloseElement();
        foreach (var menu in _menus)
        {
            builder.OpenElement(5, "div");
            builder.SetKey(menu);
            builder.AddAttribute(6, "style", $"position: fixed; z-index: {ContextBackgroundZIndex + 1}; {menu.MenuStyle}");
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, menu.OnClickIn));
            builder.AddAttribute(8, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, menu.OnMouseOut));
            builder.AddContent(9, menu.Menu);
            builder.CloseElement();
        }
    }
}
