// Shared by the headless test projects that run the program's services against the stand-in server.
using System.Text.Json;
using Belrirel.Api.Server;
using Belrirel.Ui;
using Belrirel.Ui.Desktop.Services;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.StripePayments;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.DependencyInjection;

static class StandIn
{
    // The program's services against the stand-in server, signed in as its test account.
    public static async Task<(IAsyncDisposable Server, ServiceProvider Provider)> SignedInProgram(Action<IServiceCollection>? configure = null, params string[] serverArgs)
    {
        GlobalValues.IsHeadlessTesting = true;
        var app = ApiServer.Build(["--urls", "http://127.0.0.1:0", "--StoreDirectory", Directory.CreateTempSubdirectory().FullName, .. serverArgs]);
        await app.StartAsync();
        // The signed-in session is kept under the local application data (DesktopSessionHandler):
        // here in a temporary folder, not in the user's profile.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
        UserConfig.Settings = new UserSettings();
        UserConfig.Settings.Server.BaseUri = new Uri(app.Urls.First() + "/");
        var clientSettings = (await ServiceRegistry.BuildBootstrapProvider().GetRequiredService<ClientSettingsService>().FetchSettingsAsync()).Value;
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, new BootstrapContext
        {
            Environment = clientSettings.Environment, SupabaseUrl = clientSettings.SupabaseUrl, SupabaseAnonKey = clientSettings.SupabaseAnonKey,
        });
        services.AddScoped<IStripePaymentsService, DesktopStripePaymentsService>();
        configure?.Invoke(services);
        var provider = services.BuildServiceProvider();
        // The program's App hands its provider to Ioc.Default, where view models find the session.
        TestIoc.Use(provider);
        var account = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "accounts.json"))).RootElement[0];
        await provider.GetRequiredService<UserSessionManager>().Login(account.GetProperty("email").GetString()!, account.GetProperty("password").GetString()!);
        return (app, provider);
    }
}
