/*
 * Checks that a fresh SQLite file migrated to the local model keeps drill configurations, hand
 * histories with their decisions, and sync state across a reopen. TempDb gives each test its own
 * temporary folder and deletes it on dispose.
 */
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Ui.Data.Models;
using Belrirel.Ui.Data.Models.Drills;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Poker.Enums;

namespace Belrirel.Ui.Data.Tests;

public sealed class TempDb : IDisposable
{
    public string Dir { get; } = Directory.CreateTempSubdirectory("belrirel-data-").FullName;
    public string ConnectionString(string name) => $"Data Source={Path.Combine(Dir, name)}";

    public void Dispose()
    {
        // Pooled SQLite connections keep the file open; clearing the pools first lets the folder
        // be deleted.
        SqliteConnection.ClearAllPools();
        Directory.Delete(Dir, true);
    }
}

public class LocalDbContextTests
{
    /// <summary>
    /// Opens a new context on each call, so the second block reads from the file rather than from
    /// entities tracked by the first.
    /// </summary>
    static LocalDbContext Open(string cs) => new(new DbContextOptionsBuilder<LocalDbContext>().UseSqlite(cs).Options);

    [Fact]
    public async Task NewFileMigratesToTheModelAndKeepsConfigsAndHandsWithDecisions()
    {
        using var tmp = new TempDb();
        var cs = tmp.ConnectionString("local.db");
        var simId = Guid.NewGuid();
        await using (var db = Open(cs))
        {
            await db.Database.MigrateAsync();
            // No pending model changes means the migrations match the current model exactly.
            Assert.False(db.Database.HasPendingModelChanges());
            db.DrillConfigs.Add(new DrillConfiguration
            {
                Id = Guid.NewGuid(), Name = "BTN vs BB", PokerSimIds = [simId], HeroPosition = AbsolutePosition.BTN,
                PreflopHands = ["AKs", "QQ"], FlopFilter = { TopCard = "A", IncludeMonotone = false },
            });
            db.DrillHandHistories.Add(new DrillHandHistory
            {
                Id = Guid.NewGuid(), PokerSimId = simId, HeroCards = ["Ah", "Kd"], Board = ["2c", "7d", "Ts"], Street = Street.Flop,
                Decisions = [new() { Id = Guid.NewGuid(), DecisionOrder = 0, NodeId = "r:0", HeroAction = "Raise 2.5bb" },
                             new() { Id = Guid.NewGuid(), DecisionOrder = 1, NodeId = "r:0:b250:c", HeroAction = "Check", BoardSnapshot = ["2c", "7d", "Ts"] }],
            });
            db.SyncState.Add(new LocalSyncState { Key = LocalSyncStateKeys.DrillHandChangesCursor, Value = "42" });
            await db.SaveChangesAsync();
        }

        await using (var db = Open(cs))
        {
            var config = await db.DrillConfigs.SingleAsync();
            Assert.Equal([simId], config.PokerSimIds);
            Assert.Equal(AbsolutePosition.BTN, config.HeroPosition);
            Assert.Equal(["AKs", "QQ"], config.PreflopHands);
            Assert.Equal("A", config.FlopFilter.TopCard);
            Assert.False(config.FlopFilter.IncludeMonotone);
            // IsSynced was never set, so the stored default is read back.
            Assert.False(config.IsSynced);

            var hand = await db.DrillHandHistories.Include(h => h.Decisions).SingleAsync();
            Assert.Equal(["Ah", "Kd"], hand.HeroCards);
            Assert.Equal(Street.Flop, hand.Street);
            // Decisions are ordered by DecisionOrder before the comparison, since the order of
            // loaded rows is not guaranteed.
            Assert.Equal(["Raise 2.5bb", "Check"], hand.Decisions.OrderBy(d => d.DecisionOrder).Select(d => d.HeroAction));
            // The sync cursor is looked up by its key.
            Assert.Equal("42", (await db.SyncState.FindAsync(LocalSyncStateKeys.DrillHandChangesCursor))!.Value);
        }
    }
}
