using System.Threading.Tasks;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

/// <summary>
/// Joins the menus to the container that draws them and to the browser that measures them.
/// </summary>
public interface IContextMenuService
{
    ContextMenuContainer Container { get; set; }

    Task<ContextMenu.BoundingClientRect> GetBoundingClientRect(string elementId);

    Task<BrowserDimension> GetDimensions();
}
