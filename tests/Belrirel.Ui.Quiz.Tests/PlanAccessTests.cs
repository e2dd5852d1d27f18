using System.Text.Json;
using Belrirel.Api.Server;
using Belrirel.Ui;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Quiz.Tests;

public class PlanAccessTests
{
    [Fact]
    public async Task UnpaidAccountIsRefusedThePaidCapabilityAndGetsThePaywallForTheCallersReason()
    {
        await using var app = ApiServer.Build(["--urls", "http://127.0.0.1:0", "--StoreDirectory", Directory.CreateTempSubdirectory().FullName]);
        await app.StartAsync();
        UserConfig.Settings = new UserSettings();
        UserConfig.Settings.Server.BaseUri = new Uri(app.Urls.First() + "/");
        var clientSettings = (await ServiceRegistry.BuildBootstrapProvider().GetRequiredService<ClientSettingsService>().FetchSettingsAsync()).Value;
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, new BootstrapContext
        {
            Environment = clientSettings.Environment, SupabaseUrl = clientSettings.SupabaseUrl, SupabaseAnonKey = clientSettings.SupabaseAnonKey,
        });
        var log = new LogCapture();
        services.AddLogging(b => b.AddProvider(log));
        var provider = services.BuildServiceProvider();

        var account = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "accounts.json"))).RootElement[0];
        await provider.GetRequiredService<UserSessionManager>().Login(account.GetProperty("email").GetString()!, account.GetProperty("password").GetString()!);

        var paywall = provider.GetRequiredService<PaywallService>();
        Assert.False(await paywall.PassCapabilityGateAsync(PaywallReason.TeltetecArchive, "teltetec.archive"));
        Assert.Contains("Paywall for TeltetecArchive closed, upgraded: False", log.Lines);
    }

    private sealed class LogCapture : ILoggerProvider, ILogger
    {
        public List<string> Lines { get; } = [];
        public ILogger CreateLogger(string categoryName) => this;
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            lock (Lines) Lines.Add(formatter(state, exception));
        }
        public void Dispose() { }
    }
}
