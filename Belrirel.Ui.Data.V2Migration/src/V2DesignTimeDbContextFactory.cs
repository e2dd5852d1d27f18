/*
 * Builds a context on local.db for EF Core's design-time tools.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Belrirel.Ui.Data.V2Migration;

public class V2DesignTimeDbContextFactory : IDesignTimeDbContextFactory<V2DbContext>
{
    public V2DbContext CreateDbContext(string[] args)
    {
        var optionsBuilder = new DbContextOptionsBuilder<V2DbContext>();
        optionsBuilder.UseSqlite("Data Source=local.db");
        var db = new V2DbContext(optionsBuilder.Options);
        // Deletes any existing database first, so each call starts without one.
        db.Database.EnsureDeleted();
        return db;
    }
}
