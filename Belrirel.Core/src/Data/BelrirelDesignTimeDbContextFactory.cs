/*
 * Builds the context for EF tooling such as migrations on a SQLite file named db.db. It deletes
 * that database first, so each run through this factory starts with no database.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Belrirel.Core.Data;

public class BelrirelDesignTimeDbContextFactory : IDesignTimeDbContextFactory<BelrirelDbContext>
{
    public BelrirelDbContext CreateDbContext(string[] args)
    {
        var optionsBuilder = new DbContextOptionsBuilder<BelrirelDbContext>();
        optionsBuilder.UseSqlite("Data source = db.db");
        
        var context = new BelrirelDbContext(optionsBuilder.Options);
        context.Database.EnsureDeleted();
        return context;
    }
}
