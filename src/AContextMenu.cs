/*
 * Base class for menu components that holds the placement and trigger parameters shared by every
 * menu. Toggle, Show and Hide forward to a wrapped menu stored in ContextMenu unless a subclass
 * overrides them. ShowWithDelay waits TriggerDelay milliseconds on a cancellable token and then
 * calls the virtual Show. HideAndCancelDelay cancels that wait first, so a pending show cannot
 * reopen a menu that was just hidden. Dispose marks the menu Disposed and cancels any wait in
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

public abstract class AContextMenu : ComponentBase, IDisposable
{
    [Parameter]
    public string VOffset {get;set;} = "0px";
    [Parameter]
    public string HOffset {get;set;} = "0px";

    [Parameter]
    public ETrigger Trigger {get;set;}
    [Parameter]
    public List<ECloseTrigger> CloseTrigger {get;set;} = new();
    [Parameter]
    public HOrientation HorizontalOrientation {get;set;}
    [Parameter]
    public VOrientation VertialOrientation {get;set;}
    [Parameter]
    public HReferentiel HorizontalReferentiel {get;set;}
    [Parameter]
    public VReferentiel VerticalReferentiel {get;set;}

    [Parameter]
    public EventCallback OnShow {get;set;}
    [Parameter]
    public EventCallback OnHide {get;set;}

    [Parameter]
    public bool PositionMenuAuto {get;set;}

    [Parameter]
    public int TriggerDelay {get;set;}

    /// <summary>
    /// The wrapped menu that the default Toggle, Show and Hide call without a null check, so it
    /// must be assigned before any of them runs.
    /// </summary>
    protected AContextMenu ContextMenu { get; set; }

    private readonly SemaphoreSlim _semaphoreSlim = new(1,1);
    public virtual async Task Toggle(MouseEventArgs args = null)
    {
        await ContextMenu.Toggle(args);
    }

    public virtual async Task Show(MouseEventArgs args = null)
    {
        await ContextMenu.ShowWithDelay(args);
    }

    public virtual async Task Hide(MouseEventArgs args = null)
    {
        await ContextMenu.HideAndCancelDelay(args);
    }
    
    private CancellationTokenSource CancellationTokenSource { get; set; } = new();
    
    public async Task HideAndCancelDelay(MouseEventArgs args = null)
    {
        // Cancelling before hiding stops a delayed show that is still waiting from firing after
        // this hide.
        await CancellationTokenSource.CancelAsync();
        await Hide(args);
    }
    public async Task ShowWithDelay(MouseEventArgs args = null)
    {
        // Only the cancel-and-replace of the token is held under the semaphore, and the wait runs
        // outside it. With TriggerDelay 300 and two calls 100 ms apart, the second call cancels
        // the first token, so Show runs once, 300 ms after the second call.
        await _semaphoreSlim.WaitAsync();
        if (TriggerDelay > 0)
        {
            await CancellationTokenSource.CancelAsync();
            CancellationTokenSource = new CancellationTokenSource();
        }
        var delay = TriggerDelay > 0 ? Task.Delay(TriggerDelay, CancellationTokenSource.Token) : Task.CompletedTask;
        _semaphoreSlim.Release();
        try
        {
            await delay;
        }
        catch (TaskCanceledException)
        {
            // A cancelled wait ends quietly, and the menu is not shown.
            return;
        }

        await Show(args);
    }

    /// <summary>
    /// Set once the menu is taken off the page.
    /// </summary>
    internal bool Disposed { get; private set; }

    public virtual void Dispose()
    {
        Disposed = true;
        CancellationTokenSource?.Cancel();
    }
}
