using System.IO;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.V2Migration;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Features;
using Belrirel.Ui.Shared.Setup;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Tests;

public class SetupManagerTests
{
    private sealed class RecordingReporter : IAppStartupReporter
    {
        public List<string> Steps { get; } = [];
        public void Progress(string message) => Steps.Add(message);
        public void Fatal(string message) => Steps.Add("fatal: " + message);
        public void Complete() => Steps.Add("complete");
        /// <summary>
        /// Declines any update offer, so setup goes on to launch.
        /// </summary>
        public Task<bool> AskForAutomaticUpdate(string message) => Task.FromResult(false);
    }

    [Fact]
    public async Task RunSetup_migrates_a_fresh_local_database_and_reports_its_steps()
    {
        // Starts from no database file, so setup has to create it and apply every migration.
        File.Delete(GlobalValues.DbFilePath);
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddHttpClient();
        services.AddDbContextFactory<LocalDbContext>(o => o.UseSqlite("Data Source=" + GlobalValues.DbFilePath));
        // The V2 database has a path of its own, apart from the local file.
        services.AddDbContextFactory<V2DbContext>(o => o.UseSqlite("Data Source=" + Path.Combine(GlobalValues.StorageDirectory, "v2-absent.db")));
        services.AddTransient<ILocalDatabaseUpdateService, LocalDatabaseUpdateService>();
        services.AddSingleton<SupabaseClientFactory>();
        // The client points at a loopback port, and setup is still expected to succeed.
        services.AddSingleton(sp => sp.GetRequiredService<SupabaseClientFactory>().Create("http://127.0.0.1:9", "anon"));
        services.AddSingleton<UserSessionManager>();
        services.AddSingleton<IFeatureService, FeatureService>();
        services.AddTransient<ISetupManager, SetupManager>();
        await using var provider = services.BuildServiceProvider();
        var reporter = new RecordingReporter();

        var ok = await provider.GetRequiredService<ISetupManager>().RunSetup(reporter);

        Assert.True(ok);
        // Only the first three steps and the last one are fixed; steps in between may vary.
        Assert.Equal(["Updating database", "Database updated", "Refreshing session"], reporter.Steps.Take(3));
        Assert.Equal("Launching...", reporter.Steps[^1]);
        await using var db = await provider.GetRequiredService<IDbContextFactory<LocalDbContext>>().CreateDbContextAsync();
        Assert.Empty(await db.Database.GetPendingMigrationsAsync());
    }
}
