/*
 * Checks that the V2 database, created from its model with EnsureCreated, stores enums by name,
 * and that a stored V2 drill converts to the new model. The configuration is written through one
 * context and read through a second one over the same file.
 */
using Belrirel.Core.Drills;
using Belrirel.Ui.Data.V2Migration;
using Belrirel.Ui.Data.V2Migration.Entities;
using Microsoft.EntityFrameworkCore;
using Poker.Enums;

namespace Belrirel.Ui.Data.Tests;

public class V2DbContextTests
{
    [Fact]
    public async Task ReadsAV2FileWithEnumsStoredByNameAndConvertsTheDrill()
    {
        using var tmp = new TempDb();
        var options = new DbContextOptionsBuilder<V2DbContext>().UseSqlite(tmp.ConnectionString("v2.db")).Options;
        var pack = new V2SimPack { Id = Guid.NewGuid(), TableSize = 6, SimPackLibrary = new V2SimPackLibrary { Id = Guid.NewGuid(), Title = "Cash 100bb" } };
        await using (var db = new V2DbContext(options))
        {
            await db.Database.EnsureCreatedAsync();
            db.DrillConfigurations.Add(new V2DrillConfiguration
            {
                Id = Guid.NewGuid(), Name = "CO open", SimPackLibraryId = pack.SimPackLibrary.Id, PokerSim = pack,
                PreflopOrPostflop = PreflopOrPostflop.Postflop, HeroPosition = AbsolutePosition.CO, VillainPosition = AbsolutePosition.BB,
                EndPoint = DrillEndPoint.StreetEnd, PreflopHands = ["AKo"],
            });
            await db.SaveChangesAsync();
        }

        await using (var db = new V2DbContext(options))
        {
            // Raw SQL reads the column itself. EF Core maps a scalar SqlQueryRaw result from a
            // column named Value, hence the alias, and the text CO shows the enum is stored by
            // name.
            Assert.Equal("CO", await db.Database.SqlQueryRaw<string>("SELECT HeroPosition AS Value FROM DrillConfigurations").SingleAsync());
            var config = (await db.DrillConfigurations.AsNoTracking().SingleAsync()).ToNewModel();
            Assert.Equal("CO open", config.Name);
            // ToNewModel takes PokerSimId from the linked sim pack's id.
            Assert.Equal(pack.Id, config.PokerSimId);
            Assert.Equal(AbsolutePosition.BB, config.VillainPosition);
            Assert.Equal(DrillEndPoint.StreetEnd, config.EndPoint);
            Assert.Equal(PreflopOrPostflop.Postflop, config.PreflopOrPostflop);
            Assert.Equal(["AKo"], config.PreflopHands);
        }
    }
}
