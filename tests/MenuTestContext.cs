using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using com.evrivo.lib.BlazorComponents.Components.ContextMenu;

namespace ContextMenus.Tests;

/// <summary>
/// A bUnit context joined as a host joins the library: the real service registered, the
/// container rendered beside the component, and the browser's answers to the script module.
/// </summary>
public abstract class MenuTestContext : BunitContext
{
    protected MenuTestContext()
    {
        Services.AddScoped<IContextMenuService, ContextMenuService>();
    }

    protected BunitJSModuleInterop Module { get; private set; }

    /// <summary>
    /// What the browser answers: the context element's rectangle and the window's size.
    /// </summary>
    protected void SetBrowser(double x, double y, double width, double height, int windowWidth = 1000, int windowHeight = 800)
    {
        Module = JSInterop.SetupModule("./_content/ContextMenus/contextMenu.js");
        Module.Setup<ContextMenu.BoundingClientRect>("getBoundingClientRect", _ => true)
            .SetResult(new ContextMenu.BoundingClientRect { X = x, Y = y, Width = width, Height = height });
        Module.Setup<BrowserDimension>("getDimensions")
            .SetResult(new BrowserDimension { Width = windowWidth, Height = windowHeight });
    }

    /// <summary>
    /// The container and the component rendered together, as a host page places them.
    /// </summary>
    protected IRenderedComponent<ContainerFragment> RenderWithContainer<T>(params (string Name, object Value)[] parameters) where T : IComponent
    {
        return Render(builder =>
        {
            builder.OpenComponent<ContextMenuContainer>(0);
            builder.CloseComponent();
            builder.OpenComponent<T>(1);
            foreach (var (name, value) in parameters)
            {
                builder.AddComponentParameter(2, name, value);
            }
            builder.CloseComponent();
        });
    }

    protected static RenderFragment Markup(string markup) => builder => builder.AddMarkupContent(0, markup);
}
