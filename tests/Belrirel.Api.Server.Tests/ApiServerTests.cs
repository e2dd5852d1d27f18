using System.Text.Json;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Server;
using Belrirel.Ui;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Api.Server.Tests;

public class ApiServerTests
{
    [Fact]
    public async Task SignsInUnpaidAndFeedsBackASavedDrillConfiguration()
    {
        var store = Directory.CreateTempSubdirectory().FullName;
        await using var app = ApiServer.Build(["--urls", "http://127.0.0.1:0", "--StoreDirectory", store]);
        await app.StartAsync();

        // As the program joins its services: user settings point at the API, bootstrap reads the
        // client settings there, and the app services are built from that snapshot.
        UserConfig.Settings = new UserSettings();
        UserConfig.Settings.Server.BaseUri = new Uri(app.Urls.First() + "/");
        var clientSettings = (await ServiceRegistry.BuildBootstrapProvider().GetRequiredService<ClientSettingsService>().FetchSettingsAsync()).Value;
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, new BootstrapContext
        {
            Environment = clientSettings.Environment, SupabaseUrl = clientSettings.SupabaseUrl, SupabaseAnonKey = clientSettings.SupabaseAnonKey,
        });
        var provider = services.BuildServiceProvider();

        var account = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "accounts.json"))).RootElement[0];
        var session = provider.GetRequiredService<UserSessionManager>();
        Assert.True((await session.Login(account.GetProperty("email").GetString()!, account.GetProperty("password").GetString()!)).IsSuccess);
        Assert.True(session.IsLoggedIn);
        Assert.False(session.HasValidSubscription());

        var drills = provider.GetRequiredService<ICloudDrillConfigurationService>();
        var created = await drills.CreateDrillConfigurationAsync(new CreateDrillConfigurationRequest { Name = "SB opens", PreflopHands = ["AKo"] });
        var page = (await drills.GetConfigurationChangesAsync("", 50)).Value;
        var saved = Assert.Single(page.Items);
        Assert.Equal((created.Value.Id, "SB opens", "AKo"), (saved.Id, saved.Name, saved.PreflopHands.Single()));
        Assert.Empty((await drills.GetConfigurationChangesAsync(page.NextCursor, 50)).Value.Items);
    }
}
