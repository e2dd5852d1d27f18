/*
 * Shows startup progress on a splash screen and lets startup code ask the user whether to update
 * automatically. Progress, Fatal, Complete and AskForAutomaticUpdate post their Status and State
 * changes to the UI thread, so callers can report from any thread. AskForAutomaticUpdate returns a
 * task that the shared click handler completes with true for updateButton or false for exitButton.
 * The download link is chosen once, in the constructor, from the version string.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Belrirel.Ui.Shared;
using System;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.Startup;
public partial class SplashScreenView : UserControl, IAppStartupReporter
{
    public static readonly StyledProperty<string> StatusProperty =
        AvaloniaProperty.Register<
            SplashScreenView,
            string>(nameof(Status));

    /// <summary>
    /// State starts as Loading until a reporting method changes it.
    /// </summary>
    public static readonly StyledProperty<SplashState> StateProperty =
        AvaloniaProperty.Register<
            SplashScreenView,
            SplashState>(nameof(State), SplashState.Loading);

    private const string LinuxInsidersUrl =
        "https://downloads.example/Releases/linux-x64/App-Insiders-linux-x64-insiders.AppImage";

    private const string LinuxStableUrl =
        "https://downloads.example/Releases/linux-x64/App-Stable-linux-x64-stable.AppImage";

    private TaskCompletionSource<bool> _requestCts;

    public string LinuxDownloadUrl { get; }

    public string Status
    {
        get => GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    public SplashState State
    {
        get => GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }

    public SplashScreenView()
    {
        InitializeComponent();
        // Binding the view to itself lets its markup read Status, State and LinuxDownloadUrl
        // directly.
        DataContext = this;
        // Handling Direct and Bubble routes clicks from any child button here; e.Source tells
        // which button was pressed.
        AddHandler(
            Button.ClickEvent,
            Request_Click,
            RoutingStrategies.Direct | RoutingStrategies.Bubble);

        // A version such as one containing "insiders" picks the insiders build link; any other
        // version picks the stable one.
        if (GlobalValues.SemanticVersion.Contains("insiders"))
        {
            LinuxDownloadUrl = LinuxInsidersUrl;
        }
        else
        {
            LinuxDownloadUrl = LinuxStableUrl;
        }
    }

    private void Request_Click(object sender, RoutedEventArgs e)
    {
        // Until AskForAutomaticUpdate has run there is no pending question, so every button click,
        // download included, is ignored.
        if (_requestCts is null)
        {
            return;
        }

        if ((e.Source as Button)?.Name == "updateButton")
        {
            // TrySetResult lets only the first answer count; later clicks do nothing instead of
            // throwing.
            _requestCts.TrySetResult(true);
        }
        else if ((e.Source as Button)?.Name == "exitButton")
        {
            _requestCts.TrySetResult(false);
        }
        else if ((e.Source as Button)?.Name == "downloadButton")
        {
            TopLevel.GetTopLevel(this).Launcher.LaunchUriAsync(new Uri(LinuxDownloadUrl));
        }
    }

    public void Progress(string message)
    {
        Dispatcher.UIThread.Post(() =>
        {
            SetCurrentValue(StatusProperty, message);
        });
    }

    public void Fatal(string message)
    {
        Dispatcher.UIThread.Post(() =>
        {
            SetCurrentValue(StatusProperty, message);
            SetCurrentValue(StateProperty, SplashState.Fatal);
        });
    }

    public void Complete()
    {
        Dispatcher.UIThread.Post(() =>
        {
            SetCurrentValue(StatusProperty, "Done");
            SetCurrentValue(StateProperty, SplashState.Complete);
        });
    }

    public Task<bool> AskForAutomaticUpdate(string message)
    {
        // A fresh source per question keeps an earlier answer from completing the new task.
        _requestCts = new TaskCompletionSource<bool>();
        Dispatcher.UIThread.Post(() =>
        {
            SetCurrentValue(StatusProperty, message);
            SetCurrentValue(StateProperty, SplashState.AskingForAutomaticUpdate);
        });
        return _requestCts.Task;
    }
}
