using System.Reflection;
using System.Text.Json;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Belrirel.Api.Server;
using Belrirel.AvaloniaControls;
using Belrirel.Ui;
using Belrirel.Ui.Features.Paywall;
using Belrirel.Ui.Desktop.Services;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.StripePayments;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Quiz.Tests;

public class PlanAccessTests
{
    [AvaloniaFact]
    public async Task UnpaidAccountIsRefusedThePaidCapabilityAndGetsThePaywallForTheCallersReason()
    {
        var log = new LogCapture();
        // The captured log lines let the test check the paywall's closing message.
        var (server, provider) = await StandIn.SignedInProgram(services => services.AddLogging(b => b.AddProvider(log)));
        await using var _ = server;
        await using var __ = provider;

        // The program's dialog layer, as MainView carries it, under the presentation scope's owner.
        var owner = new Panel();
        // The dialog only opens once the layer is attached to the owner and both sit in a shown
        // window.
        var layer = new DialogHostLayer();
        DialogHostLayer.SetDialogLayer(owner, layer);
        new Window { Content = new Panel { Children = { owner, layer } } }.Show();
        await using var scope = provider.CreateAsyncScope();
        scope.ServiceProvider.GetRequiredService<IPresentationScope>().Initialize(
            owner, scope.ServiceProvider.GetRequiredService<IPresentationFactory>(), scope, scope.ServiceProvider);
        PaywallViewModel? opened = null;
        // Records the view model of the first dialog the layer opens.
        layer.AddHandler(DialogHostLayer.DialogOpenedEvent, (_, e) => opened = (PaywallViewModel)e.DataContext!);

        // This is not awaited yet: the gate completes only after the paywall is closed.
        var gate = scope.ServiceProvider.GetRequiredService<PaywallService>()
            .PassCapabilityGateAsync(PaywallReason.TeltetecArchive, "teltetec.archive");
        // Polls for up to 500 × 10 ms, about 5 s. It stops early once a dialog opens or the gate
        // finishes without one.
        for (var i = 0; opened is null && !gate.IsCompleted && i < 500; i++)
            await Task.Delay(10);

        Assert.NotNull(opened);
        Assert.Equal(PaywallReason.TeltetecArchive,
            typeof(PaywallViewModel).GetField("_paywallReason", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(opened));
        // Confirms the presentation factory maps the paywall view model to PaywallView.
        Assert.IsType<PaywallView>(scope.ServiceProvider.GetRequiredService<IPresentationFactory>().CreateViewFor(opened)).DataContext = opened;
        Assert.True(await opened.TryClose());
        // The paywall was closed without an upgrade, so the gate reports false.
        Assert.False(await gate);
        Assert.Contains("Paywall for TeltetecArchive closed, upgraded: False", log.Lines);
    }

    /// <summary>
    /// One shared logger for every category. All messages land in the same list.
    /// </summary>
    private sealed class LogCapture : ILoggerProvider, ILogger
    {
        public List<string> Lines { get; } = [];
        public ILogger CreateLogger(string categoryName) => this;
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            // The lock guards the list in case messages are logged from more than one thread.
            lock (Lines) Lines.Add(formatter(state, exception));
        }
        public void Dispose() { }
    }
}
