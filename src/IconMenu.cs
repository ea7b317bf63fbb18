/*
 * Wraps a ContextMenu. It forwards the placement, trigger, close, callback, delay and
 * auto-position parameters it inherits, passes on its own Style and Class, and renders an i
 * element carrying the FaIcon classes as the context element, with ChildContent as the menu. Show,
 * Hide and Toggle on this component then act on the captured inner menu.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

/// <summary>
/// A context menu whose context element is a Font Awesome icon and whose menu is ChildContent.
/// </summary>
public class IconMenu : AContextMenu
{
    /// <summary>
    /// Space-separated Font Awesome classes put on the icon's i element, such as "fa-solid
    /// fa-bars".
    /// </summary>
    [Parameter]
    public string FaIcon {get;set;}
    [Parameter]
    public string Style {get;set;}
    [Parameter]
    public string Class {get;set;}
    [Parameter]
    public RenderFragment ChildContent {get;set;}

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Every parameter is added again on each render, so a change on IconMenu reaches the inner
        // menu when this component re-renders.
        builder.OpenComponent<ContextMenu>(0);
        builder.AddComponentParameter(1, "VOffset", VOffset);
        builder.AddComponentParameter(2, "HOffset", HOffset);
        builder.AddComponentParameter(3, "HorizontalReferentiel", HorizontalReferentiel);
        builder.AddComponentParameter(4, "VerticalReferentiel", VerticalReferentiel);
        builder.AddComponentParameter(5, "VertialOrientation", VertialOrientation);
        builder.AddComponentParameter(6, "HorizontalOrientation", HorizontalOrientation);
        // Style and Class go to the inner ContextMenu unchanged; the icon itself gets only the
        // FaIcon classes.
        builder.AddComponentParameter(7, "Style", Style);
        builder.AddComponentParameter(8, "Class", Class);
        builder.AddComponentParameter(9, "Trigger", Trigger);
        builder.AddComponentParameter(10, "CloseTrigger", CloseTrigger);
        builder.AddComponentParameter(11, "OnShow", OnShow);
        builder.AddComponentParameter(12, "OnHide", OnHide);
        builder.AddComponentParameter(13, "TriggerDelay", TriggerDelay);
        builder.AddComponentParameter(14, "PositionMenuAuto", PositionMenuAuto);
        builder.AddComponentParameter(15, "Context", (RenderFragment)(iconBuilder =>
        {
            iconBuilder.OpenElement(16, "i");
            iconBuilder.AddAttribute(17, "class", FaIcon);
            iconBuilder.CloseElement();
        }));
        // ChildContent is passed as the Menu fragment exactly as given.
        builder.AddComponentParameter(18, "Menu", ChildContent);
        // The inner ContextMenu becomes the target that the base Show, Hide and Toggle forward to.
        builder.AddComponentReferenceCapture(19, value => ContextMenu = (ContextMenu)value);
        builder.CloseComponent();
    }
}
