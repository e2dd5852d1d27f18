/*
 * Keeps the main window's title in step with the server settings, and guards its closing when
 * other application windows are open. When other windows exist, the first close request is
 * cancelled and a prompt is shown in the dialog layer. If the user accepts, an approval flag is
 * set, the other windows are closed and Close is called again, which then passes straight through.
 * A second flag swallows further close requests while the prompt is pending. The settings handler
 * is attached in the constructor and detached in OnClosed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.Shared;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.UserConfiguration;
using Serilog;

namespace Belrirel.Ui.Features.Main;

public partial class MainWindow : Window
{
    /// <summary>
    /// Set just before the window closes itself, so the re-entrant OnClosing lets the close proceed
    /// without prompting again.
    /// </summary>
    private bool _isCloseApproved;
    /// <summary>
    /// True while the prompt is pending, and cleared in the finally block of
    /// ShowCloseConfirmationAsync.
    /// </summary>
    private bool _isShowingCloseConfirmation;

    public MainWindow()
    {
        InitializeComponent();
        UpdateTitle();
        UserConfig.Settings.Server.PropertyChanged += OnServerSettingsChanged;
    }

    private void UpdateTitle()
    {
        Title = ApiEnvironmentInfo.IsNonProduction
            ? $"{GlobalValues.ProductName} [{ApiEnvironmentInfo.Label}]"
            : GlobalValues.ProductName;
    }

    private void OnServerSettingsChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "BaseUri")
        {
            // Posting runs UpdateTitle on the UI thread, whichever thread raised the change.
            Dispatcher.UIThread.Post(UpdateTitle);
        }
    }

    protected override void OnClosed(EventArgs e)
    {
        UserConfig.Settings.Server.PropertyChanged -= OnServerSettingsChanged;
        base.OnClosed(e);
    }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        if (_isCloseApproved)
        {
            base.OnClosing(e);
            return;
        }

        if (_isShowingCloseConfirmation)
        {
            e.Cancel = true;
            return;
        }

        // For example, the main window plus two other windows gives a count of 2, so the close is
        // cancelled and the prompt starts; with only this window, the close goes ahead.
        if (GetExternalWindowCount() > 0)
        {
            _isShowingCloseConfirmation = true;
            e.Cancel = true;
            // Not awaited, because OnClosing must return at once; the method catches its own
            // exceptions.
            _ = ShowCloseConfirmationAsync();
            return;
        }

        base.OnClosing(e);
    }

    private int GetExternalWindowCount()
    {
        // Without a classic desktop lifetime there is no window list, so the count is zero and no
        // prompt appears.
        if (Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime lifetime)
        {
            return 0;
        }

        return lifetime.Windows.Count(w => w != this);
    }

    private async Task ShowCloseConfirmationAsync()
    {
        try
        {
            DialogHostLayer? dialogLayer = MainContent.Child is { } child ? DialogHostLayer.GetDialogLayer(child) : null;
            // With nowhere to show the prompt, everything closes anyway rather than leaving the
            // window unclosable.
            if (dialogLayer is null)
            {
                Log.Warning("Dialog layer not found, closing all windows without confirmation");
                _isCloseApproved = true;
                ForceCloseAllExternalWindows();
                Close();
                return;
            }

            PromptViewModel prompt = new(
                new PromptChoice("Close all", null, "Cancel"),
                "Close all windows?",
                "Closing this window will also close all other open windows.");

            await dialogLayer.ShowMediator(prompt);

            // Any result other than Accepted leaves all windows open, and the finally block lets a
            // later close prompt again.
            if (prompt.ProduceResult() == PromptResult.Accepted)
            {
                _isCloseApproved = true;
                ForceCloseAllExternalWindows();
                // Close re-enters OnClosing, which now passes through because _isCloseApproved is
                // set.
                Close();
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to show close confirmation dialog");
            // On failure the close still proceeds, so the window never gets stuck open.
            _isCloseApproved = true;
            ForceCloseAllExternalWindows();
            Close();
        }
        finally
        {
            _isShowingCloseConfirmation = false;
        }
    }

    private void ForceCloseAllExternalWindows()
    {
        if (Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime lifetime)
        {
            return;
        }

        // Copied to a list first, so that closing windows, which can change lifetime.Windows, does
        // not disturb the loop.
        var windows = lifetime.Windows.Where(w => w != this).ToList();
        foreach (var window in windows)
        {
            if (window is IForceCloseable forceCloseable)
            {
                forceCloseable.ForceClose();
            }
            else
            {
                window.Close();
            }
        }
    }
}
