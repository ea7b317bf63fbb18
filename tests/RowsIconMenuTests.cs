/*
 * Tests RowsIconMenu through a fixed menu of three rows rendered beside the container: one with an
 * icon, one with a blank space, and one with two sub-rows. The constructor opens the root menu by
 * clicking the bars icon, so every test starts with it open. Callbacks and row clicks append to
 * one log so their order can be checked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Xunit;
using com.evrivo.lib.BlazorComponents.Components.ContextMenu;
using com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;

namespace ContextMenus.Tests;

public class RowsIconMenuTests : MenuTestContext
{
    private readonly List<string> _log = new();
    private readonly IRenderedComponent<ContainerFragment> _cut;

    public RowsIconMenuTests()
    {
        // Every measured element reports x 10, y 10 and a size of 100 by 20.
        SetBrowser(10, 10, 100, 20);
        var content = new List<RowsIconMenuContent>
        {
            new() { Icon = "fa-solid fa-pen", Label = "Edit", Class = "edit", OnClick = () => _log.Add("edit") },
            new() { Icon = RowsIconMenuContent.BlankSpace, Label = "Blank", Class = "blank" },
            new()
            {
                Label = "More", Class = "more",
                SubContent = new() { new() { Label = "Sub one", Class = "sub-one", OnClick = () => _log.Add("sub one") }, new() { Label = "Sub two" } }
            }
        };
        // The root menu closes on a click inside it or on the background; its callbacks log "show"
        // and "hide".
        _cut = RenderWithContainer<RowsIconMenu>(
            (nameof(RowsIconMenu.FaIcon), "fa-solid fa-bars"),
            (nameof(RowsIconMenu.Trigger), ETrigger.Click),
            (nameof(RowsIconMenu.CloseTrigger), new List<ECloseTrigger> { ECloseTrigger.ClickIn, ECloseTrigger.ClickOut }),
            (nameof(RowsIconMenu.Content), content),
            (nameof(RowsIconMenu.OnShow), EventCallback.Factory.Create(this, () => _log.Add("show"))),
            (nameof(RowsIconMenu.OnHide), EventCallback.Factory.Create(this, () => _log.Add("hide"))));
        // Clicks the wrapper around the icon, which holds the Click trigger handler; this logs
        // "show".
        _cut.Find("i.fa-bars").ParentElement.Click();
    }

    /// <summary>
    /// Rows open on hover, so MouseEnter goes to the wrapper around the row div, where the hover
    /// handler sits.
    /// </summary>
    private void Hover(string rowClass) => _cut.Find(rowClass).ParentElement.MouseEnter();
    /// <summary>
    /// Each open menu is one of the container's divs at z-index 1001, ContextBackgroundZIndex + 1.
    /// </summary>
    private int OpenMenus => _cut.FindAll("div[style*='z-index: 1001']").Count;

    [Fact]
    public void TheIconOpensTheRows()
    {
        // The icon row renders its i element, then a space, then the label.
        Assert.Equal("<i class=\"fa-solid fa-pen\"></i> Edit", _cut.Find(".edit").InnerHtml);
        // The blank row keeps an icon's width before its label; a row without icon has none.
        Assert.Equal("<i style=\"display: inline-block; width: 1.25em;\"></i> Blank", _cut.Find(".blank").InnerHtml);
        Assert.Equal("More", _cut.Find(".more").InnerHtml);
        // The submenu stays closed until its row is hovered.
        Assert.Empty(_cut.FindAll(".sub-one"));

        // A background click closes the root; the log holds one show and one hide, since only the
        // root was given OnShow and OnHide.
        _cut.Find("div[style*='inset: 0']").Click();
        Assert.Equal(0, OpenMenus);
        Assert.Equal(new[] { "show", "hide" }, _log);
    }

    [Fact]
    public void HoveringARowSwitchesTheOpenSubmenu()
    {
        Hover(".more");
        Assert.Single(_cut.FindAll(".sub-one"));
        Hover(".edit");
        // Hovering another row closes the submenu that was open.
        Assert.Empty(_cut.FindAll(".sub-one"));
        Hover(".more");
        Assert.Single(_cut.FindAll(".sub-one"));
    }

    [Fact]
    public void ASubRowClickRunsItsOnClickAndClosesItsSubmenu()
    {
        Hover(".more");
        Hover(".sub-one");
        _cut.Find(".sub-one").Click();

        Assert.Equal(new[] { "show", "sub one" }, _log);
        // The click lands in the submenu's own container div, a sibling of the root's, so only the
        // submenu closes: one menu stays open and no hide is logged.
        Assert.Empty(_cut.FindAll(".sub-one"));
        Assert.Equal(1, OpenMenus);
    }

    [Fact]
    public void ARowClickRunsItsOnClickAndLeavesNothingOpen()
    {
        Hover(".more");
        Hover(".sub-one");
        Hover(".edit");
        _cut.Find(".edit").Click();

        // Clicking a root row closes the root, and nothing stays open, not even the submenu opened
        // earlier.
        Assert.Equal(new[] { "show", "edit", "hide" }, _log);
        Assert.Empty(_cut.FindAll("div[style*='inset: 0']"));
    }

    [Fact]
    public async Task ARowClickedWhileTheBrowserMeasuresItLeavesNothingOpen()
    {
        // Sets up the measure call with a result left pending until SetResult, so the show started
        // by the hover waits on the browser.
        var measure = Module.Setup<ContextMenu.BoundingClientRect>("getBoundingClientRect", _ => true);
        Hover(".edit");
        _cut.Find(".edit").Click();
        measure.SetResult(new ContextMenu.BoundingClientRect());
        // Lets the measured show go on before looking.
        await _cut.InvokeAsync(() => { });

        // The show that finished after the root closed must not open anything.
        Assert.Empty(_cut.FindAll("div[style*='inset: 0']"));
    }
}
