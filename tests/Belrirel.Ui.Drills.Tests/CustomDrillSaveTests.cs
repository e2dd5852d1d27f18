/*
 * Tests saving a custom drill to the local database and syncing it up to the cloud. TempDbFactory
 * hands out contexts over one SQLite file in a temporary folder. UploadOnlyCloud acts as cloud
 * service, sync gate and user provider at once, keeping every create request and optionally
 * throwing on one. Each test migrates the file first and saves drills through
 * SaveCustomDrillViewModel. It then either runs DrillConfigurationSyncService passes or reloads
 * the saved-drills page, and inspects the stored rows.
 */
using Avalonia.Headless.XUnit;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Core.Shared;
using Belrirel.Results;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Drills.CustomDrills;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.Startup;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Poker.Enums;

namespace Belrirel.Ui.Drills.Tests;

/// <summary>
/// Each CreateDbContext returns a new context over the same local.db, so reads after a save see
/// only what reached the file.
/// </summary>
sealed class TempDbFactory : IDbContextFactory<LocalDbContext>, IDisposable
{
    readonly string _dir = Directory.CreateTempSubdirectory("belrirel-drills-").FullName;

    public LocalDbContext CreateDbContext() => new(new DbContextOptionsBuilder<LocalDbContext>()
        .UseSqlite($"Data Source={Path.Combine(_dir, "local.db")}").Options);

    public void Dispose()
    {
        // Clears pooled connections, which hold the file open, before the folder is removed.
        SqliteConnection.ClearAllPools();
        Directory.Delete(_dir, true);
    }
}

/// <summary>
/// Uploads allowed, downloads off, one signed-in user; the cloud keeps what it is sent.
/// </summary>
sealed class UploadOnlyCloud : ICloudDrillConfigurationService, ICloudSyncGate, ICurrentUserIdProvider
{
    public List<CreateDrillConfigurationRequest> Created { get; } = [];
    public Guid ServerId { get; } = Guid.NewGuid();

    public bool CanUpload(CloudSyncFeature feature) => true;
    public bool CanDownload(CloudSyncFeature feature) => false;
    public string UserId => "user-1";

    /// <summary>The create at this count of earlier creates throws, as a dropped connection does.</summary>
    public int? ThrowOnCreate { get; set; }

    public Task<Result<CreateDrillConfigurationResponse, ApiError>> CreateDrillConfigurationAsync(CreateDrillConfigurationRequest request, CancellationToken ct = default)
    {
        // Compared with the number of earlier creates: with ThrowOnCreate = 1, the first create
        // succeeds and the second throws before it is recorded.
        if (Created.Count == ThrowOnCreate)
            throw new HttpRequestException("connection lost");
        Created.Add(request);
        return Task.FromResult<Result<CreateDrillConfigurationResponse, ApiError>>(
            new CreateDrillConfigurationResponse(ServerId, DateTime.UtcNow, DateTime.UtcNow));
    }

    /// <summary>
    /// Reading, updating and deleting are never expected here, so they throw.
    /// </summary>
    public Task<Result<ChangesPage<DrillConfigurationDto>, ApiError>> GetConfigurationChangesAsync(string cursor, int pageSize, CancellationToken ct = default) => throw new NotSupportedException();
    public Task<Result<DrillConfigurationDto, ApiError>> GetDrillConfigurationAsync(Guid configurationId, CancellationToken ct = default) => throw new NotSupportedException();
    public Task<Result<UpdateDrillConfigurationResponse, ApiError>> UpdateDrillConfigurationAsync(Guid configurationId, UpdateDrillConfigurationRequest request, CancellationToken ct = default) => throw new NotSupportedException();
    public Task<Result<ApiError>> DeleteDrillConfigurationAsync(Guid configurationId, CancellationToken ct = default) => throw new NotSupportedException();
}

public class CustomDrillSaveTests
{
    [Fact]
    public async Task SavedDrillIsStoredUnsyncedThenUploadedAndMarkedSynced()
    {
        using var db = new TempDbFactory();
        await using (var context = db.CreateDbContext())
            await context.Database.MigrateAsync();
        var configuration = new DrillConfiguration { PokerSimIds = [Guid.NewGuid()], HeroPosition = AbsolutePosition.BTN };

        // The name is given with surrounding spaces, which the stored row must not keep.
        var save = new SaveCustomDrillViewModel(db, configuration, " BTN vs BB ");
        await save.SaveDrillCommand.ExecuteAsync(null);

        // A true RequestResult marks a successful save; the row is dated but not yet synced.
        Assert.True(save.RequestResult);
        await using (var context = db.CreateDbContext())
        {
            var stored = await context.DrillConfigs.SingleAsync();
            Assert.Equal("BTN vs BB", stored.Name);
            Assert.NotEqual(default, stored.CreatedOn);
            Assert.False(stored.IsSynced);
        }

        var cloud = new UploadOnlyCloud();
        // The same cloud object fills all three cloud-side dependencies.
        var result = await new DrillConfigurationSyncService(db, cloud, cloud, cloud,
            NullLogger<DrillConfigurationSyncService>.Instance).SyncAsync();

        Assert.Equal(1, result.PushedCount);
        // The upload carries the local configuration's id as ClientConfigId, and the returned
        // server id is written back along with IsSynced.
        Assert.Equal(configuration.Id, Assert.Single(cloud.Created).ClientConfigId);
        await using (var context = db.CreateDbContext())
        {
            var stored = await context.DrillConfigs.SingleAsync();
            Assert.True(stored.IsSynced);
            Assert.Equal(cloud.ServerId, stored.ServerConfigId);
        }
    }

    /// <summary>
    /// A sync pass that breaks off at its second upload keeps the first drill marked synced, so
    /// the next pass uploads only the second and the cloud holds no duplicate.
    /// </summary>
    [Fact]
    public async Task DrillUploadedBeforeAFailedUploadIsNotUploadedAgain()
    {
        using var db = new TempDbFactory();
        await using (var context = db.CreateDbContext())
            await context.Database.MigrateAsync();
        foreach (var name in new[] { "BTN vs BB", "SB vs BB" })
            await new SaveCustomDrillViewModel(db, new DrillConfiguration { PokerSimIds = [Guid.NewGuid()], HeroPosition = AbsolutePosition.BTN }, name)
                .SaveDrillCommand.ExecuteAsync(null);
        // The first pass's second upload throws, because Created holds one request at that point.
        var cloud = new UploadOnlyCloud { ThrowOnCreate = 1 };
        var sync = new DrillConfigurationSyncService(db, cloud, cloud, cloud, NullLogger<DrillConfigurationSyncService>.Instance);

        // The failing pass must not let the HttpRequestException escape, or the test would fail
        // here.
        await sync.SyncAsync();
        cloud.ThrowOnCreate = null;
        // The retry pass runs with throwing turned off. Two distinct client ids in total means the
        // first drill was not sent again.
        await sync.SyncAsync();

        Assert.Equal(2, cloud.Created.Count);
        Assert.Equal(2, cloud.Created.Select(c => c.ClientConfigId).Distinct().Count());
    }

    /// <summary>
    /// Coming back to the saved-drills page reloads the list; a saved drill whose sims are in the
    /// cloud stays in the local database.
    /// </summary>
    [AvaloniaFact]
    public async Task SavedCloudDrillIsKeptWhenTheSavedDrillsPageReloads()
    {
        using var db = new TempDbFactory();
        await using (var context = db.CreateDbContext())
            await context.Database.MigrateAsync();
        // A cloud-stored sim with a library id: the case whose row must survive the reload.
        var configuration = new DrillConfiguration
        {
            PokerSimIds = [Guid.NewGuid()], HeroPosition = AbsolutePosition.BTN,
            SimStorageLocation = StorageLocation.Cloud, SimLibraryId = Guid.NewGuid(),
        };
        await new SaveCustomDrillViewModel(db, configuration, "BTN vs BB").SaveDrillCommand.ExecuteAsync(null);
        var services = new ServiceCollection();
        // The full app services are registered first, and the temporary factory is added last, so
        // it wins when a single factory is resolved.
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        services.AddSingleton<IDbContextFactory<LocalDbContext>>(db);
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        var landing = provider.GetRequiredService<CustomDrillsLandingViewModel>();
        // HasLoaded is set before the presented call, and isFirstPresent is false, so this acts as
        // a return to the page rather than a first load.
        landing.HasLoaded = true;

        await landing.OnRoutePresented(isFirstPresent: false);

        await using var check = db.CreateDbContext();
        // The saved row is still the only one stored.
        Assert.Equal(configuration.Id, (await check.DrillConfigs.SingleAsync()).Id);
    }
}
