/*
 * Connects the menu components to a JavaScript module shipped as a static asset of this assembly.
 * The module is imported lazily on first use, and later calls share the same import task.
 * Container holds the ContextMenuContainer in which ContextMenu registers open menus, and it is
 * assigned from outside this class.
 */
using System;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;


public class ContextMenuService : IContextMenuService
{
    private readonly Lazy<Task<IJSObjectReference>> _moduleTask;
    
    public ContextMenuContainer Container {get; set;} 

    public ContextMenuService(IJSRuntime jsRuntime)
    {
        // The path is built from the assembly name, so it follows the _content folder of whichever
        // assembly holds this class.
        _moduleTask = new(() => jsRuntime.InvokeAsync<IJSObjectReference>(
                "import", "./_content/" + GetType().Assembly.GetName().Name + "/contextMenu.js").AsTask());
    }

    public async Task<ContextMenu.BoundingClientRect> GetBoundingClientRect(string elementId)
    {
        var module = await _moduleTask.Value;
        return await module.InvokeAsync<ContextMenu.BoundingClientRect>("getBoundingClientRect", elementId);

    }
    public async Task<BrowserDimension> GetDimensions()
    {
        var module = await _moduleTask.Value;
        return await module.InvokeAsync<BrowserDimension>("getDimensions");
    }}

public class BrowserDimension
{
    public int Width { get; set; }
    public int Height { get; set; }
}
