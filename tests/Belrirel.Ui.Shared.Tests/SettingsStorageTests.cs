using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Configs;

namespace Belrirel.Ui.Shared.Tests;

// One class, so the tests sharing settings.json never run at the same time.
public class SettingsStorageTests
{
    /// <summary>
    /// This is the program's real settings file, not a temporary copy, so each test's write is seen
    /// by the next test.
    /// </summary>
    private static readonly string SettingsPath = Path.Combine(GlobalValues.StorageDirectory, "settings.json");

    [Fact]
    public async Task SavedSettingsLoadBackEqual()
    {
        var storage = new FileSettingsStorage();
        var settings = new UserSettings { LastEmailUsedForLogin = "player@example.test", IsFirstLaunch = false };
        settings.Server.BaseUri = ServerSettings.StagingUri;
        settings.Browser.OnDemandSolveConfig.IpTurnBetSizes = "25,75";
        settings.PlayerInsights.DateRangePreset = InsightsDateRangePreset.Custom;

        await storage.SaveSettings(settings);
        var loaded = await storage.LoadSettings();

        // Comparing the serialized forms checks that every setting round-trips, not only the three
        // asserted after it.
        Assert.Equal(UserSettingsSerializer.Serialize(settings), UserSettingsSerializer.Serialize(loaded));
        Assert.Equal(ServerSettings.StagingUri, loaded.Server.BaseUri);
        Assert.Equal("25,75", loaded.Browser.OnDemandSolveConfig.IpTurnBetSizes);
    }

    [Fact]
    public async Task CorruptFileFallsBackToDefaultsAndIsMovedAside()
    {
        // A cut-off JSON object, so the file exists but cannot be parsed.
        await File.WriteAllTextAsync(SettingsPath, "{ \"Version\": ");

        var result = await UserConfig.LoadSettings();

        // A corrupt file still counts as a successful load: defaults replace it and the bad file
        // is kept beside it as settings.json.corrupt.
        Assert.True(result.IsSuccess);
        Assert.True(UserConfig.Settings.IsFirstLaunch);
        Assert.Equal(ServerSettings.ProductionUri, UserConfig.Settings.Server.BaseUri);
        Assert.True(File.Exists(SettingsPath + ".corrupt"));
    }

    [Fact]
    public async Task MissingFileGivesDefaultsAndWritesThem()
    {
        // With no file, loading writes the defaults, and the default endpoints include a Staging
        // entry.
        File.Delete(SettingsPath);

        var result = await UserConfig.LoadSettings();

        Assert.True(result.IsSuccess);
        Assert.True(UserConfig.Settings.IsFirstLaunch);
        Assert.True(File.Exists(SettingsPath));
        Assert.Contains(nameof(ApiEnvironment.Staging), UserConfig.Settings.Server.ApiEndpoints.Keys);
    }
}
