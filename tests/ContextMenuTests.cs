/*
 * Tests ContextMenu rendered beside a ContextMenuContainer against a stubbed browser. The tests
 * cover opening on each trigger after a delay, which event handlers exist, where the menu is
 * placed from the element's rectangle or the cursor, the automatic choice of sides, each close
 * trigger and the wheel, and the Show, Hide and Toggle calls. OnShow and OnHide bump two counters,
 * so each test can check how often they fired.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AngleSharp.Dom;
using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Xunit;
using com.evrivo.lib.BlazorComponents.Components.ContextMenu;
using com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;

namespace ContextMenus.Tests;

public class ContextMenuTests : MenuTestContext
{
    /// <summary>
    /// xUnit builds a new instance for each test, so both counters start from zero every time.
    /// </summary>
    private int _shown;
    private int _hidden;

    public ContextMenuTests()
    {
        // The context element spans x 100 to 140 and y 50 to 70 in the default 1000 by 800 window;
        // the close tests below rely on these edges.
        SetBrowser(100, 50, 40, 20);
    }

    /// <summary>
    /// Uses a span #context as the context element and a span #menu as the menu, wires the
    /// callbacks to the counters, and appends any extra parameters last.
    /// </summary>
    private IRenderedComponent<ContainerFragment> RenderMenu(ETrigger trigger = ETrigger.Click, List<ECloseTrigger> closeTrigger = null,
        params (string, object)[] parameters)
    {
        return RenderWithContainer<ContextMenu>([
            (nameof(ContextMenu.Context), Markup("<span id=\"context\">Context</span>")),
            (nameof(ContextMenu.Menu), Markup("<span id=\"menu\">Menu</span>")),
            (nameof(ContextMenu.Trigger), trigger),
            // A menu given no close triggers has none.
            .. closeTrigger == null ? [] : new[] { (nameof(ContextMenu.CloseTrigger), (object)closeTrigger) },
            (nameof(ContextMenu.OnShow), EventCallback.Factory.Create(this, () => _shown++)),
            (nameof(ContextMenu.OnHide), EventCallback.Factory.Create(this, () => _hidden++)),
            .. parameters]);
    }

    /// <summary>
    /// The #menu markup exists only while the container holds the menu, so finding it once means
    /// the menu is open.
    /// </summary>
    private static bool IsOpen(IRenderedComponent<ContainerFragment> cut) => cut.FindAll("#menu").Count == 1;
    /// <summary>
    /// The parent of #context is the wrapper that ContextMenu puts around Context, which carries
    /// the trigger handlers.
    /// </summary>
    private static IElement ContextElement(IRenderedComponent<ContainerFragment> cut) => cut.Find("#context").ParentElement;
    /// <summary>
    /// The parent of #menu is the container's fixed div, which carries the click-in and mouse-leave
    /// handlers.
    /// </summary>
    private static IElement MenuElement(IRenderedComponent<ContainerFragment> cut) => cut.Find("#menu").ParentElement;
    /// <summary>
    /// The container's background layer, the only div styled with inset: 0; it exists only while a
    /// menu is open.
    /// </summary>
    private static IElement Background(IRenderedComponent<ContainerFragment> cut) => cut.Find("div[style*='inset: 0']");

    [Theory]
    [InlineData(ETrigger.Click, "onclick")]
    [InlineData(ETrigger.DbClick, "ondblclick")]
    [InlineData(ETrigger.RightClick, "oncontextmenu")]
    [InlineData(ETrigger.Over, "onmouseenter")]
    public async Task OpensOnItsTriggerAfterTheDelayAndFiresOnShowOnce(ETrigger trigger, string eventName)
    {
        // A 100 ms delay, so the menu must still be closed right after the event fires.
        var cut = RenderMenu(trigger, null, (nameof(ContextMenu.TriggerDelay), 100));

        ContextElement(cut).TriggerEvent(eventName, new MouseEventArgs());
        Assert.False(IsOpen(cut));
        // Open, with the context element raised above the container's background layer.
        cut.WaitForAssertion(() => Assert.Contains("z-index: 1000;", ContextElement(cut).GetAttribute("style")));
        Assert.True(IsOpen(cut));
        // A second trigger while the menu is open must not fire OnShow again.
        await cut.InvokeAsync(() => ContextElement(cut).TriggerEventAsync(eventName, new MouseEventArgs()));
        Assert.Equal(1, _shown);
        // Only the right-click trigger suppresses the browser's own context menu.
        Assert.Equal(trigger == ETrigger.RightClick, cut.Markup.Contains("blazor:oncontextmenu:preventDefault"));
    }

    [Fact]
    public void OnlyItsTriggerAndConfiguredCloseTriggersGetHandlers()
    {
        // A double-click menu with no close triggers. bUnit throws MissingEventHandlerException
        // when an event has no handler, which shows that click, enter and leave are not bound.
        var cut = RenderMenu(ETrigger.DbClick);

        Assert.Throws<MissingEventHandlerException>(() => ContextElement(cut).Click());
        Assert.Throws<MissingEventHandlerException>(() => ContextElement(cut).MouseEnter());
        Assert.Throws<MissingEventHandlerException>(() => ContextElement(cut).MouseLeave());
        Assert.False(IsOpen(cut));
    }

    /// <summary>
    /// The element sits at x 0.3, y 50 and is 40 by 20. Left/Top gives top 50 and left 0.
    /// Right/Bottom gives bottom 50 + 20 = 70 and right 0.3 + 40 ≈ 40. Center/Middle gives 50 + 10
    /// = 60 and 0.3 + 20 ≈ 20, plus a 50% translate. Cursor takes ClientX 300, not PageX 800.
    /// </summary>
    [Theory]
    [InlineData(HReferentiel.Left, VReferentiel.Top, HOrientation.East, VOrientation.South, "top: calc(50px + 2px);", "left: calc(0px + 1px);")]
    [InlineData(HReferentiel.Right, VReferentiel.Bottom, HOrientation.West, VOrientation.North, "bottom: calc(100vh - 70px + 2px);", "right: calc(100vw - 40px + 1px);")]
    [InlineData(HReferentiel.Center, VReferentiel.Middle, HOrientation.Center, VOrientation.Center, "bottom: calc(100vh - 60px + 2px);", "right: calc(100vw - 20px + 1px);", "transform: translate(50%, 50%);")]
    [InlineData(HReferentiel.Cursor, VReferentiel.Cursor, HOrientation.None, VOrientation.None, "left: calc(300px + 1px);", "left: calc(300px + 1px);")]
    public void PlacesTheMenuFromTheElementOrTheCursor(HReferentiel hReferentiel, VReferentiel vReferentiel,
        HOrientation hOrientation, VOrientation vOrientation, params string[] expected)
    {
        // An element at the page's left edge: its x still prints as a number.
        SetBrowser(0.3, 50, 40, 20);
        var cut = RenderMenu(ETrigger.Click, null,
            (nameof(ContextMenu.HorizontalReferentiel), hReferentiel), (nameof(ContextMenu.VerticalReferentiel), vReferentiel),
            (nameof(ContextMenu.HorizontalOrientation), hOrientation), (nameof(ContextMenu.VertialOrientation), vOrientation),
            (nameof(ContextMenu.VOffset), "1px"), (nameof(ContextMenu.HOffset), "2px"));

        // On a page scrolled by 500 px each way: the menu is fixed in the window, where the cursor is.
        ContextElement(cut).Click(new MouseEventArgs { ClientX = 300, ClientY = 200, PageX = 800, PageY = 700 });

        // Each expected fragment must appear somewhere in the menu div's style; the cursor row
        // lists its one fragment twice.
        var style = MenuElement(cut).GetAttribute("style");
        Assert.All(expected, css => Assert.Contains(css, style));
    }

    /// <summary>
    /// In a 1000 by 800 window, an element at 100,50 leaves room below and to the right, giving top
    /// 50 + 20 = 70 and left 100. One at 900,700 does not, so the menu's bottom sits at 700 and its
    /// right at 900 + 40 = 940. No offsets are given, so each adds 0px.
    /// </summary>
    [Theory]
    [InlineData(100, 50, "top: calc(70px + 0px);", "left: calc(100px + 0px);")]
    [InlineData(900, 700, "bottom: calc(100vh - 700px + 0px);", "right: calc(100vw - 940px + 0px);")]
    public void PositionMenuAutoPicksTheSidesFromTheWindow(double x, double y, string vertical, string horizontal)
    {
        SetBrowser(x, y, 40, 20);
        var cut = RenderMenu(ETrigger.Click, null, (nameof(ContextMenu.PositionMenuAuto), true));

        ContextElement(cut).Click();

        var style = MenuElement(cut).GetAttribute("style");
        Assert.Contains(vertical, style);
        Assert.Contains(horizontal, style);
    }

    /// <summary>
    /// Each row pairs an action with the one close trigger configured. The wheel closes the menu
    /// over either the background or the context element, even with only ClickIn configured.
    /// </summary>
    [Theory]
    [InlineData("click in", ECloseTrigger.ClickIn, true)]
    [InlineData("click in", ECloseTrigger.ClickOut, false)]
    [InlineData("click out", ECloseTrigger.ClickOut, true)]
    [InlineData("click out", ECloseTrigger.ClickIn, false)]
    [InlineData("mouse out", ECloseTrigger.MouseOut, true)]
    [InlineData("mouse out", ECloseTrigger.ClickIn, false)]
    [InlineData("leave context", ECloseTrigger.ContextMouseOut, true)]
    [InlineData("leave context on its edge", ECloseTrigger.ContextMouseOut, false)]
    [InlineData("move over background", ECloseTrigger.ContextMouseOut, true)]
    [InlineData("move over background", ECloseTrigger.ClickIn, false)]
    [InlineData("wheel on background", ECloseTrigger.ClickIn, true)]
    [InlineData("wheel on context", ECloseTrigger.ClickIn, true)]
    public void ClosesOnAConfiguredCloseTriggerAndTheWheel(string action, ECloseTrigger closeTrigger, bool closes)
    {
        var cut = RenderMenu(closeTrigger: new List<ECloseTrigger> { closeTrigger });
        ContextElement(cut).Click();

        switch (action)
        {
            case "click in": MenuElement(cut).Click(); break;
            case "click out": Background(cut).Click(); break;
            case "mouse out": MenuElement(cut).MouseLeave(); break;
            // One pixel past the element's right edge at 140, within its height.
            case "leave context": ContextElement(cut).MouseLeave(new MouseEventArgs { ClientX = 141, ClientY = 70 }); break;
            // Exactly on the edge at x 140, the menu is expected to stay open even though PageY
            // 570 lies far below the element, so the client position decides.
            case "leave context on its edge": ContextElement(cut).MouseLeave(new MouseEventArgs { ClientX = 140, ClientY = 70, PageY = 570 }); break;
            case "move over background": Background(cut).MouseMove(); break;
            case "wheel on background": Background(cut).Wheel(); break;
            case "wheel on context": ContextElement(cut).Wheel(); break;
        }

        // A closed menu leaves no background layer and fires OnHide exactly once; an open one
        // keeps exactly one layer.
        Assert.Equal(!closes, IsOpen(cut));
        Assert.Equal(closes ? 0 : 1, cut.FindAll("div[style*='inset: 0']").Count);
        Assert.Equal(closes ? 1 : 0, _hidden);
    }

    [Fact]
    public async Task ShowHideAndToggleOnAReference()
    {
        var cut = RenderMenu();
        var menu = cut.FindComponent<ContextMenu>().Instance;

        // InvokeAsync runs each call on the renderer's dispatcher, as component methods require.
        await cut.InvokeAsync(() => menu.Show());
        Assert.True(IsOpen(cut));
        await cut.InvokeAsync(() => menu.Toggle());
        Assert.False(IsOpen(cut));
        await cut.InvokeAsync(() => menu.Toggle());
        Assert.True(IsOpen(cut));
        await cut.InvokeAsync(() => menu.Hide());
        await cut.InvokeAsync(() => menu.Hide());
        Assert.False(IsOpen(cut));
        // Show plus the reopening Toggle fire OnShow twice; the closing Toggle plus the first Hide
        // fire OnHide twice, so hiding an already closed menu fires nothing.
        Assert.Equal((2, 2), (_shown, _hidden));
    }

    [Fact]
    public async Task HidingCancelsAShowStillWaitingOnItsDelay()
    {
        var cut = RenderMenu(ETrigger.Click, null, (nameof(ContextMenu.TriggerDelay), 50));
        var menu = cut.FindComponent<ContextMenu>().Instance;

        // Toggle starts a show that waits 50 ms. It is not awaited here, so HideAndCancelDelay
        // runs during that wait.
        var show = cut.InvokeAsync(() => menu.Toggle());
        await cut.InvokeAsync(() => menu.HideAndCancelDelay());
        await show;

        Assert.False(IsOpen(cut));
        // After the cancelled show completes, neither callback has fired and no menu is open.
        Assert.Equal((0, 0), (_shown, _hidden));
    }
}
