/*
 * Hosts the example app: registers interactive server Razor components and the context menu
 * service, serves Font Awesome from node_modules under /fontawesome, and maps the App component.
 */
using com.evrivo.lib.BlazorComponents.Components.ContextMenu;
using Example.Components;
using Microsoft.Extensions.FileProviders;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
// Scoped, so each circuit gets its own service, whose Container the page's ContextMenuContainer
// sets when it initializes.
builder.Services.AddScoped<IContextMenuService, ContextMenuService>();

var app = builder.Build();
// Font Awesome, installed by npm beside this project.
app.UseStaticFiles(new StaticFileOptions
{
    FileProvider = new PhysicalFileProvider(Path.Combine(app.Environment.ContentRootPath, "node_modules/@fortawesome/fontawesome-free")),
    RequestPath = "/fontawesome"
});
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();
