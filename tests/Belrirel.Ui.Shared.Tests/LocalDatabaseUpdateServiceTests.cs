using Belrirel.Ui.Data;
using Belrirel.Ui.Data.V2Migration;
using Belrirel.Ui.Shared.Setup;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;

namespace Belrirel.Ui.Shared.Tests;

public class LocalDatabaseUpdateServiceTests
{
    private sealed class SqliteFactory<TContext>(string path, Func<DbContextOptions, TContext> create) : IDbContextFactory<TContext>
        where TContext : DbContext
    {
        public TContext CreateDbContext() => create(new DbContextOptionsBuilder<TContext>().UseSqlite($"Data Source={path}").Options);
    }

    [Fact]
    public async Task NewDatabaseFileIsMigratedToTheLatestSchema()
    {
        var path = Path.Combine(Path.GetTempPath(), $"belrirel-test-{Guid.NewGuid():N}.db");
        var factory = new SqliteFactory<LocalDbContext>(path, o => new LocalDbContext(o));
        var service = new LocalDatabaseUpdateService(
            factory,
            new SqliteFactory<V2DbContext>(path + ".v2", o => new V2DbContext(o)),
            NullLogger<LocalDatabaseUpdateService>.Instance);

        var result = await service.UpdateDatabase();

        Assert.True(result.IsSuccess);
        await using var db = factory.CreateDbContext();
        Assert.Empty(await db.Database.GetPendingMigrationsAsync());
        Assert.NotEmpty(await db.Database.GetAppliedMigrationsAsync());
    }
}
