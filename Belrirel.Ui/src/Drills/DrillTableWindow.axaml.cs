using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

using CommunityToolkit.Mvvm.Messaging;

using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.Shared;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared.Dialogs;

using Serilog;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillTableWindow : Window, IForceCloseable
{
    private bool _isCloseApproved;
    private bool _isShowingCloseConfirmation;
    private IMessenger? _messenger;

    public DrillTableViewModel? ViewModel => DataContext as DrillTableViewModel;

    public DrillTableWindow()
    {
        InitializeComponent();
    }

    // Subscribe to ClosePageMessage for the lifetime of the window.
    protected override void OnLoaded(RoutedEventArgs e)
    {
        var scope = PresentationScope.GetScope(this);
        // With no scope nothing registers, and _messenger stays null for OnUnloaded.
        if (scope is not null)
        {
            _messenger = scope.GetRequiredService<IMessenger>();
            _messenger.Register<object, ClosePageMessage>(this, (r, m) => Receive(m));
        }

        base.OnLoaded(e);
    }

    protected override async void OnUnloaded(RoutedEventArgs e)
    {
        base.OnUnloaded(e);
        try
        {
            // The messenger comes from the scope, so unregister before that scope is disposed
            // below.
            _messenger?.UnregisterAll(this);

            await Router.ReleaseAllRoutes();

            var scope = PresentationScope.GetScope(this);
            if (scope is not null)
            {
                await scope.DisposeAsync();
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "An exception occured while unloading the DrillTableWindow");
        }
    }

    /// <summary>
    /// Guard the window's X button / Alt+F4 mid-session so an accidental keypress doesn't nuke a
    /// session in progress. Once the summary is on screen there is nothing left to lose, so the
    /// window is allowed to close freely from there.
    /// </summary>
    protected override void OnClosing(WindowClosingEventArgs e)
    {
        // Without a DrillTableViewModel the close goes through unguarded.
        if (!_isCloseApproved && ViewModel is { } vm)
        {
            if (vm.SessionState == DrillSessionState.ShowingSummary)
            {
                _isCloseApproved = true;
                return;
            }

            // Cancel before prompting: confirming only runs EndSessionCommand and never closes the
            // window from here.
            e.Cancel = true;
            // A second close request while the prompt is open is still cancelled, but no extra
            // prompt is stacked.
            if (!_isShowingCloseConfirmation)
            {
                ShowCloseConfirmationAsync(vm);
            }
        }
        else
        {
            base.OnClosing(e);
        }
    }

    // async void by design: the close-confirmation dialog must be awaited without blocking the
    // UI thread, and there is no caller to return a Task to on a window-close path. Guarded
    // against re-entry with _isShowingCloseConfirmation.
    private async void ShowCloseConfirmationAsync(DrillTableViewModel vm)
    {
        _isShowingCloseConfirmation = true;
        try
        {
            var prompt = new PromptViewModel(new PromptChoice("End session", null, "Keep playing"), "Are you sure you want to quit?", "");
            await RootHostLayer.ShowMediator(prompt);
            if (prompt.ProduceResult() == PromptResult.Accepted)
            {
                vm.EndSessionCommand.Execute(null);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to show the drill close confirmation dialog");
        }
        finally
        {
            // Reset even when the dialog fails, so a later close attempt can prompt again.
            _isShowingCloseConfirmation = false;
        }
    }

    // Invoked by the ClosePageMessage handler registered in OnLoaded.
    private void Receive(ClosePageMessage message)
    {
        // Approve before Close so OnClosing lets this close through instead of prompting.
        _isCloseApproved = true;
        Close();
    }

    /// <summary>
    /// Closes the window without prompting.
    /// </summary>
    public void ForceClose()
    {
        _isCloseApproved = true;
        Close();
    }
}
