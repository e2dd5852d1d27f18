using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.Account.Claims;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Server;

namespace Belrirel.Api.Server.Tests;

public class ApiServerTests
{
    [Fact]
    public async Task SignsInUnpaidAndFeedsBackASavedDrillConfiguration()
    {
        var store = Directory.CreateTempSubdirectory().FullName;
        await using var app = ApiServer.Build(["--urls", "http://127.0.0.1:0", "--StoreDirectory", store]);
        await app.StartAsync();
        using var http = new HttpClient { BaseAddress = new Uri(app.Urls.First() + "/") };

        // As the program does: client settings first, then sign-in where they point.
        var settings = await http.GetFromJsonAsync<JsonElement>("v2/app/client-settings");
        var account = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "accounts.json"))).RootElement[0];
        var supabase = new Supabase.Client(settings.GetProperty("supabaseUrl").GetString()!, settings.GetProperty("supabaseAnonKey").GetString()!);
        var session = await supabase.Auth.SignInWithPassword(account.GetProperty("email").GetString()!, account.GetProperty("password").GetString()!);

        var claim = new JwtSecurityTokenHandler().ReadJwtToken(session!.AccessToken).Claims.First(c => c.Type == "app_metadata").Value;
        var metadata = JsonSerializer.Deserialize<BelrirelAppMetadata>(claim)!;
        Assert.False(BelrirelAppMetadata.GrantsAccess(Enum.Parse<Belrirel.Api.Contracts.Account.Models.SubscriptionStatus>(metadata.SubscriptionStatus!)));

        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", session.AccessToken);
        var created = await (await http.PostAsJsonAsync("v2/drills/configurations",
                new CreateDrillConfigurationRequest { Name = "SB opens", PreflopHands = ["AKo"] }, BelrirelApiJsonContext.Default.CreateDrillConfigurationRequest))
            .Content.ReadFromJsonAsync(BelrirelApiJsonContext.Default.CreateDrillConfigurationResponse);
        var page = await http.GetFromJsonAsync("v2/drills/configurations/changes?PageSize=50", BelrirelApiJsonContext.Default.ChangesPageDrillConfigurationDto);
        var saved = Assert.Single(page!.Items);
        Assert.Equal((created!.Id, "SB opens", "AKo"), (saved.Id, saved.Name, saved.PreflopHands.Single()));
        var next = await http.GetFromJsonAsync($"v2/drills/configurations/changes?Cursor={page.NextCursor}", BelrirelApiJsonContext.Default.ChangesPageDrillConfigurationDto);
        Assert.Empty(next!.Items);
    }
}
