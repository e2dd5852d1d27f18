using System.Net.Http.Json;
using System.Text.Json;
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Server;
using Belrirel.Ui;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Features.Teltetec.Services;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Api.Server.Tests;

public class ApiServerTests
{
    // The program's services signed in to a stand-in on its own port, as the program joins them.
    static async Task<(IAsyncDisposable Server, ServiceProvider Provider)> SignedIn()
    {
        var store = Directory.CreateTempSubdirectory().FullName;
        var app = ApiServer.Build(["--urls", "http://127.0.0.1:0", "--StoreDirectory", store]);
        await app.StartAsync();

        // The signed-in session is kept under the local application data (DesktopSessionHandler):
        // here in a temporary folder, not in the user's profile.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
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
        Assert.True((await provider.GetRequiredService<UserSessionManager>()
            .Login(account.GetProperty("email").GetString()!, account.GetProperty("password").GetString()!)).IsSuccess);
        return (app, provider);
    }

    [Fact]
    public async Task SignsInUnpaidAndFeedsBackASavedDrillConfiguration()
    {
        var (app, provider) = await SignedIn();
        await using var _ = app;
        await using var __ = provider;
        var session = provider.GetRequiredService<UserSessionManager>();
        Assert.True(session.IsLoggedIn);
        Assert.False(session.HasValidSubscription());

        var drills = provider.GetRequiredService<ICloudDrillConfigurationService>();
        var created = await drills.CreateDrillConfigurationAsync(new CreateDrillConfigurationRequest { Name = "SB opens", PreflopHands = ["AKo"] });
        var page = (await drills.GetConfigurationChangesAsync("", 50)).Value;
        var saved = Assert.Single(page.Items);
        Assert.Equal((created.Value.Id, "SB opens", "AKo"), (saved.Id, saved.Name, saved.PreflopHands.Single()));
        Assert.Empty((await drills.GetConfigurationChangesAsync(page.NextCursor, 50)).Value.Items);
    }

    [Fact]
    public async Task AnUnpaidAccountGetsTodaysQuizWithItsHandsAndPastDaysWithout()
    {
        var (app, provider) = await SignedIn();
        await using var _ = app;
        await using var __ = provider;
        var quizzes = provider.GetRequiredService<TeltetecManager>();
        var days = (await quizzes.GetCardles()).Value.Items;

        Assert.Equal(3, (await quizzes.GetTeltetec(days[0].TeltetecId, false, default)).Value.Hands.Count);
        Assert.Empty((await quizzes.GetTeltetec(days[1].TeltetecId, false, default)).Value.Hands);
        // A local time of the day before does not make that day today: the day is the server's.
        var yesterday = DateTimeOffset.Now.AddDays(-1).ToString("O");
        var asked = await provider.GetRequiredService<IHttpClientFactory>().CreateAuthenticatedClient().GetFromJsonAsync(
            $"v2/cardles/{days[1].TeltetecId}?localTime={Uri.EscapeDataString(yesterday)}", BelrirelApiJsonContext.Default.TeltetecQuiz);
        Assert.Empty(asked!.Hands);
    }

    [Fact]
    public async Task AQuizWithItsResultInHasNoProgress()
    {
        var (app, provider) = await SignedIn();
        await using var _ = app;
        await using var __ = provider;
        var quizzes = provider.GetRequiredService<TeltetecManager>();
        var today = (await quizzes.GetCardles()).Value.Items[0];
        var hand = (await quizzes.GetTeltetec(today.TeltetecId, false, default)).Value.Hands[0];

        Assert.True((await quizzes.SubmitAnswer(new TeltetecUserAnswer
        {
            TeltetecId = today.TeltetecId, TeltetecHandId = hand.Id, DecisionNodeId = "r:0", ChosenAction = "Raise 2.5bb", Score = 1,
        }, default)).IsSuccess);
        Assert.True((await quizzes.GetCardles()).Value.Items[0].HasProgress);
        Assert.True((await quizzes.SubmitResult(new TeltetecUserResult
        {
            Id = Guid.NewGuid(), TeltetecId = today.TeltetecId, Score = 1, CreatedOn = DateTime.UtcNow, UpdatedOn = DateTime.UtcNow,
        }, default)).IsSuccess);

        var completed = (await quizzes.GetCardles()).Value.Items[0];
        Assert.Equal((true, false), (completed.IsCompleted, completed.HasProgress));
    }
}
