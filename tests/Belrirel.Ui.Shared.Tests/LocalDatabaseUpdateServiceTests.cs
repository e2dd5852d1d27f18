using Belrirel.Ui.Data;
using Belrirel.Ui.Data.V2Migration;
using Belrirel.Ui.Data.V2Migration.Entities;
using Belrirel.Ui.Shared.Setup;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;

namespace Belrirel.Ui.Shared.Tests;

public class LocalDatabaseUpdateServiceTests
{
    /// <summary>
    /// Builds a new context on every call, each opening its own SQLite connection to the same file.
    /// </summary>
    private sealed class SqliteFactory<TContext>(string path, Func<DbContextOptions, TContext> create) : IDbContextFactory<TContext>
        where TContext : DbContext
    {
        public TContext CreateDbContext() => create(new DbContextOptionsBuilder<TContext>().UseSqlite($"Data Source={path}").Options);
    }

    [Fact]
    public async Task NewDatabaseFileIsMigratedToTheLatestSchema()
    {
        // A unique file name keeps runs from sharing a database.
        var path = Path.Combine(Path.GetTempPath(), $"belrirel-test-{Guid.NewGuid():N}.db");
        var factory = new SqliteFactory<LocalDbContext>(path, o => new LocalDbContext(o));
        var service = new LocalDatabaseUpdateService(
            factory,
            new SqliteFactory<V2DbContext>(path + ".v2", o => new V2DbContext(o)),
            NullLogger<LocalDatabaseUpdateService>.Instance);

        var result = await service.UpdateDatabase();

        Assert.True(result.IsSuccess);
        await using var db = factory.CreateDbContext();
        // The database is fully migrated: nothing is pending and at least one migration has been
        // applied.
        Assert.Empty(await db.Database.GetPendingMigrationsAsync());
        Assert.NotEmpty(await db.Database.GetAppliedMigrationsAsync());
    }

    [Fact]
    public async Task OlderVersionFileBesideTheStorageFolderIsImportedWithEachFlopFilterAndDates()
    {
        // A test run is a dev run, so StorageDirectory is this project's bin/Debug/net10.0 and the
        // older version's folder is bin/Debug/BelrirelGTO_Storage, never the user's profile.
        Assert.True(GlobalValues.IsInDev);
        // The older version's folder is resolved as a sibling of the storage folder.
        var v2Dir = Path.Combine(GlobalValues.StorageDirectory, "..", "BelrirelGTO_Storage");
        var v2Path = Path.Combine(Directory.CreateDirectory(v2Dir).FullName, "belrirel_database.db");
        // The new database sits in the same folder, so the cleanup below removes both files.
        var localPath = Path.Combine(v2Dir, "local.db");
        var v2Factory = new SqliteFactory<V2DbContext>(v2Path, o => new V2DbContext(o));
        var pack = new V2SimPack { Id = Guid.NewGuid(), SimPackLibrary = new V2SimPackLibrary { Id = Guid.NewGuid(), Title = "Cash 100bb" } };
        V2DrillConfiguration[] old =
        [
            new() { Id = Guid.NewGuid(), Name = "Aces", PokerSim = pack, CreatedOn = new DateTime(2024, 3, 1, 9, 0, 0), UpdatedOn = new DateTime(2024, 4, 2, 10, 30, 0),
                    FlopFilter = new V2FlopFilterConfig { Id = Guid.NewGuid(), TopCard = "A", MidCard = "K", LowCard = "2", MaxTopMidDistance = 3, MaxMidLowDistance = 5, IncludeMonotone = false } },
            new() { Id = Guid.NewGuid(), Name = "Paired", PokerSim = pack, CreatedOn = new DateTime(2023, 11, 5, 18, 0, 0), UpdatedOn = new DateTime(2024, 1, 7, 8, 15, 0),
                    FlopFilter = new V2FlopFilterConfig { Id = Guid.NewGuid(), Name = "Paired only", IncludeUnpaired = false, IncludeTrips = false } },
        ];
        try
        {
            await using (var db = v2Factory.CreateDbContext())
            {
                // Builds the older schema straight from the model, with no migrations.
                await db.Database.EnsureCreatedAsync();
                db.DrillConfigurations.AddRange(old);
                await db.SaveChangesAsync();
            }
            var factory = new SqliteFactory<LocalDbContext>(localPath, o => new LocalDbContext(o));

            var result = await new LocalDatabaseUpdateService(factory, v2Factory, NullLogger<LocalDatabaseUpdateService>.Instance).UpdateDatabase();

            Assert.True(result.IsSuccess);
            await using var local = factory.CreateDbContext();
            foreach (var o in old)
            {
                var config = await local.DrillConfigs.SingleAsync(c => c.Id == o.Id);
                Assert.Equal((o.Name, o.CreatedOn, o.UpdatedOn), (config.Name, config.CreatedOn, config.UpdatedOn));
                // With strict set, every member must match both ways between the converted old
                // filter and the imported one.
                Assert.Equivalent(o.FlopFilter.ToNewModel(), config.FlopFilter, strict: true);
            }
        }
        finally
        {
            // Pooled SQLite connections can keep the files open. Clearing the pools lets the
            // folder be deleted.
            SqliteConnection.ClearAllPools();
            Directory.Delete(v2Dir, true);
        }
    }
}
