/*
 * Wraps a context element in a div and opens a floating menu when the configured trigger event
 * fires on that div. Opening measures the div through IContextMenuService, computes MenuStyle as
 * CSS coordinates, registers the menu in the shared ContextMenuContainer and raises OnShow.
 * Closing unregisters the menu and raises OnHide. Show and Hide decide by container membership,
 * while _visible drives the div's stacking style and which branch Toggle takes. Entries in
 * CloseTrigger decide which outside events call HideAndCancelDelay, and disposal takes the menu
 * out of the container.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;
using com.evrivo.lib.BlazorComponents.Helpers;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

public class ContextMenu : AContextMenu
{
    [Parameter]
    public RenderFragment Context { get; set; }

    [Parameter]
    public string Style { get; set; } = "";

    [Parameter]
    public string Class { get; set; } = "";
    
    [Parameter]
    public RenderFragment Menu { get; set; }

    [Inject] 
    private IContextMenuService ContextMenuService {get;set;}

    /// <summary>
    /// A new GUID for each instance, rendered as the div's id so the JavaScript measurement can
    /// find this element.
    /// </summary>
    public string ContextId {get; private set;} = Guid.NewGuid().ToString();

    private bool _visible = false;

    /// <summary>
    /// Recomputed by UpdateMenuStyle on each measurement, and empty until the first show or toggle
    /// that carries mouse arguments.
    /// </summary>
    public string MenuStyle = "";

    private string GetStyle()
    {
        var styleBuilder = new StyleBuilder(Style);
        // While the menu is shown, the div takes the container's background z-index and relative
        // positioning. The fit-content sizes make the measured rect hug the content instead of
        // spanning the whole line.
        styleBuilder = styleBuilder.AddStyle("z-index", ContextMenuContainer.ContextBackgroundZIndex.ToString(), styleIf: _visible);
        styleBuilder = styleBuilder.AddStyle("position", "relative", styleIf: _visible);
        styleBuilder = styleBuilder.AddStyle("height", "fit-content");
        styleBuilder = styleBuilder.AddStyle("width", "fit-content");

        return styleBuilder.Build();
    }

    /// <summary>
    /// The last rect returned by the browser, which OnContextMouseOut and GetMenuPos read. It holds
    /// zeros until the first measurement.
    /// </summary>
    private BoundingClientRect _dimensions = new BoundingClientRect();
    /// <summary>
    /// Deserialized from the result of the module's getBoundingClientRect call; the property names
    /// mirror the browser's DOMRect.
    /// </summary>
    public class BoundingClientRect
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public double Left { get; set; }
    }

    private ContextMenuContainer ContextMenuContainer => ContextMenuService.Container;
    public override async Task Toggle(MouseEventArgs args = null)
    {
        // Measurement happens only when there is a mouse event; without one, the previous
        // MenuStyle is kept.
        if (args != null)
        {
            await BuildStyle(args);
        }
        if (_visible)
        {
            await HideAndCancelDelay();
        }else {
            await ShowWithDelay(args);
        }
    }

    public override async Task Show(MouseEventArgs args = null)
    {
        // When the menu is already registered, returning avoids a second AddMenu and a duplicate
        // OnShow.
        if (ContextMenuContainer.Exists(this))
        {
            return;
        }
        if (args != null)
        {
            await BuildStyle(args);
        }
        // A menu taken off the page while the browser measured it stays closed.
        if (Disposed)
        {
            return;
        }
        // The menu is registered first, OnShow is then awaited, and only after that is _visible
        // set.
        ContextMenuContainer.AddMenu(this);
        await OnShow.InvokeAsync();
        _visible = true;
    }

    public override async Task Hide(MouseEventArgs args = null)
    {
        // An unregistered menu returns here, so OnHide fires once per shown period.
        if (!ContextMenuContainer.Exists(this))
        {
            return;
        }
        ContextMenuContainer.RemoveMenu(this);
        await OnHide.InvokeAsync();
        _visible = false;
    }

    /// <summary>
    /// A menu taken off the page, such as a row of a submenu that closed, leaves the container
    /// with it, so no invisible menu stays open.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        // The null-conditional call and the comparison with true let disposal complete when the
        // service has no container.
        if (ContextMenuContainer?.Exists(this) == true)
        {
            ContextMenuContainer.RemoveMenu(this);
        }
    }

    private async Task OnTrigger(MouseEventArgs args)
    {
        await ShowWithDelay(args);
    }

    public async Task OnClickIn(MouseEventArgs args)
    {
        if (!CloseTrigger.Contains(ECloseTrigger.ClickIn))
        {
            return;
        }

        await HideAndCancelDelay();
    }

    public async Task OnClickOut(MouseEventArgs args)
    {
        if (!CloseTrigger.Contains(ECloseTrigger.ClickOut))
        {
            return;
        }

        await HideAndCancelDelay();
    }

    /// <summary>
    /// Scrolling closes the menu whatever CloseTrigger holds.
    /// </summary>
    public async Task OnWheel(EventArgs arg)
    {
        await HideAndCancelDelay();
    }

    private async Task OnContextMouseOut(MouseEventArgs args)
    {
        if (!CloseTrigger.Contains(ECloseTrigger.ContextMouseOut))
        {
            return;
        }

        // The leave is ignored while the cursor is still inside the last measured rect. With X
        // 100, Y 50, Width 40 and Height 20, the box runs from (100,50) to (140,70), so a cursor
        // at (120,60) keeps the menu open.
        var contextTopLeft = new Pos(_dimensions.X, _dimensions.Y);
        var contextBottomRight = new Pos(_dimensions.X + _dimensions.Width, _dimensions.Y + _dimensions.Height);
        var cursor = new Pos(args.ClientX, args.ClientY);
        if (cursor.AboveOrEqual(contextTopLeft) && cursor.UnderOrEqual(contextBottomRight))
        {
            return;
        }
            
        await HideAndCancelDelay();
    }

    internal async Task OnMouseMove()
    {
        // Unlike OnContextMouseOut, this makes no cursor test, so any call hides the menu once
        // ContextMouseOut is set.
        if (!CloseTrigger.Contains(ECloseTrigger.ContextMouseOut))
        {
            return;
        }

        await HideAndCancelDelay();
    }

    public async Task OnMouseOut(MouseEventArgs args)
    {
        if (!CloseTrigger.Contains(ECloseTrigger.MouseOut))
        {
            return;
        }

        await HideAndCancelDelay();
    }

    private async Task BuildStyle(MouseEventArgs args)
    {
        _dimensions = await ContextMenuService.GetBoundingClientRect(ContextId);
        if (PositionMenuAuto)
        {
            var windowSize = await ContextMenuService.GetDimensions();
            double windowDimensionX = windowSize.Width;
            double windowDimensionY = windowSize.Height;

            // The automatic choice overwrites the four parameters only for the UpdateMenuStyle
            // call and then restores them, so the caller's settings apply again next time.
            var tempHReferentiel = HorizontalReferentiel;
            var tempVReferentiel = VerticalReferentiel;
            var tempHOrientation = HorizontalOrientation;
            var tempVOrientation = VertialOrientation;

            // The choice goes by the element's top-left corner. In a 1000 by 800 window, an
            // element at X 700 and Y 100 gives Right/West, because 700 > 500, and Bottom/South,
            // because 100 <= 400.
            if (_dimensions.X <= windowDimensionX/2)
            {
                HorizontalReferentiel = HReferentiel.Left;
                HorizontalOrientation = HOrientation.East;
            }
            else {
                HorizontalReferentiel = HReferentiel.Right;
                HorizontalOrientation = HOrientation.West;
            }

            if (_dimensions.Y <= windowDimensionY/2)
            {
                VerticalReferentiel = VReferentiel.Bottom;
                VertialOrientation = VOrientation.South;
            }
            else {
                VerticalReferentiel = VReferentiel.Top;
                VertialOrientation = VOrientation.North;
            }
            await UpdateMenuStyle(args);
            HorizontalReferentiel = tempHReferentiel;
            VerticalReferentiel = tempVReferentiel;
            HorizontalOrientation = tempHOrientation;
            VertialOrientation = tempVOrientation;
            return;
        }
        
        await UpdateMenuStyle(args);
    }
    
    private async Task UpdateMenuStyle(MouseEventArgs args)
    {
        var context = new Pos(_dimensions.X, _dimensions.Y);
        var mouse = new Pos(args.ClientX, args.ClientY);
        var menu = await GetMenuPos(mouse, context);

        // The vertical rule comes first and the horizontal rule second. A Center orientation adds
        // a 50% translate on that axis, or on both axes.
        List<string> menuCssPos = new List<string>(2) { GetCssVertialOrientation(menu), GetCssHorizontalOrientation(menu) };
        if (VertialOrientation == VOrientation.Center && HorizontalOrientation == HOrientation.Center)
        {
            menuCssPos.Add("transform: translate(50%, 50%);");
        }
        else if (VertialOrientation == VOrientation.Center)
        {
            menuCssPos.Add("transform: translateY(50%);");
        }
        else if (HorizontalOrientation == HOrientation.Center)
        {
            menuCssPos.Add("transform: translateX(50%);");
        }

        // The parts are flattened into one inline-style string for the menu.
        MenuStyle = string.Join("; ", menuCssPos);
    }

    /// <summary>
    /// The reference picks the anchor point: an edge or midpoint of the context element, or the
    /// cursor position in the window. For example, with X = 100 and Width = 40, Center gives x = 120 and
    /// Right gives x = 140.
    /// </summary>
    private async Task<Pos> GetMenuPos(Pos cursor, Pos context)
    {
        var x = HorizontalReferentiel switch
        {
            HReferentiel.Left   => context.X,
            HReferentiel.Center => context.X + (_dimensions.Width / 2),
            HReferentiel.Right  => context.X + (_dimensions.Width),
            HReferentiel.Cursor => cursor.X,
            _                   => throw new System.ArgumentOutOfRangeException()
        };
          // Middle adds half the height and Bottom adds the full height. An undefined enum value
          // throws in either switch.
          var y = VerticalReferentiel switch
        {
            VReferentiel.Top    => context.Y,
            VReferentiel.Middle => context.Y + (_dimensions.Height / 2),
            VReferentiel.Bottom => context.Y + (_dimensions.Height),
            VReferentiel.Cursor => cursor.Y,
            _                   => throw new System.ArgumentOutOfRangeException()
        };
        return new Pos(x,y);
    }

    private string GetCssHorizontalOrientation(Pos menu)
    {
        // West pins the menu's right edge at menu.X, counted from the viewport's right side, and
        // East pins its left edge there. VOffset is added in both cases. The ":0" format rounds to
        // whole pixels, so 140.6 becomes 141.
        var css = HorizontalOrientation switch
        {
            HOrientation.West   => $"right: calc(100vw - {menu.X:0}px + {VOffset});",
            HOrientation.East   => $"left: calc({menu.X:0}px + {VOffset});",
            HOrientation.Center => $"left: max(0,1fr); right: calc(100vw - {menu.X:0}px + {VOffset});",
            HOrientation.None   => $"left: calc({menu.X:0}px + {VOffset});",
            _                   => throw new System.ArgumentOutOfRangeException()
        };
        return css;
    }
    private string GetCssVertialOrientation(Pos menu)
    {
        // North and Center put the menu's bottom edge at menu.Y, and South puts its top edge
        // there, each shifted by HOffset. None adds no vertical rule.
        var css = VertialOrientation switch
        {
            VOrientation.North  => $" bottom: calc(100vh - {menu.Y:0}px + {HOffset});",
            VOrientation.South  => $"top: calc({menu.Y:0}px + {HOffset}); ",
            VOrientation.Center => $" bottom: calc(100vh - {menu.Y:0}px + {HOffset});",
            VOrientation.None   => $"",
            _                   => throw new System.ArgumentOutOfRangeException()
        };
        return css;        
    }

    private Func<MouseEventArgs, Task> TriggerHandler(ETrigger trigger)
    {
        // Returns OnTrigger only for the configured trigger and null for every other event, so
        // those other events get no handler.
        return Trigger == trigger ? OnTrigger : null;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", ContextId);
        builder.AddAttribute(2, "ondblclick", TriggerHandler(ETrigger.DbClick));
        builder.AddAttribute(3, "onclick", TriggerHandler(ETrigger.Click));
        builder.AddAttribute(4, "oncontextmenu", TriggerHandler(ETrigger.RightClick));
        // The browser's own context menu is suppressed only when right-click is the trigger.
        builder.AddEventPreventDefaultAttribute(5, "oncontextmenu", Trigger == ETrigger.RightClick);
        builder.AddAttribute(6, "onmouseenter", TriggerHandler(ETrigger.Over));
        // The mouse-leave handler is attached only when ContextMouseOut is a close trigger.
        Func<MouseEventArgs, Task> mouseLeaveHandler = CloseTrigger.Contains(ECloseTrigger.ContextMouseOut) ? OnContextMouseOut : null;
        builder.AddAttribute(7, "onmouseleave", mouseLeaveHandler);
        builder.AddAttribute(8, "onwheel", EventCallback.Factory.Create<WheelEventArgs>(this, OnWheel));
        builder.AddAttribute(9, "class", Class);
        builder.AddAttribute(10, "style", GetStyle());
        builder.AddContent(11, Context);
        builder.CloseElement();
    }

    /// <summary>
    /// A plain value type for window coordinates; the comparisons check both axes at once, so "above"
    /// means not left of and not above on screen.
    /// </summary>
    private struct Pos
    {
        public Pos(double x, double y)
        {
            Y = y;
            X = x;
        }

        public Pos Add(Pos pos)
        {
            return Add(pos.X, pos.Y);
        }

        public Pos Add(double x, double y)
        {
            return new Pos(X + x, Y + y);
        }

        public Pos Sub(Pos pos)
        {
            return Sub(pos.X, pos.Y);
        }

        public Pos Sub(double x, double y)
        {
            return new Pos(X - x, Y - y);
        }

        public bool UnderOrEqual(Pos pos)
        {
            return X<=pos.X && Y<=pos.Y;
        }
        public bool AboveOrEqual(Pos pos)
        {
            return X>=pos.X && Y>=pos.Y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }
}
