/*
 * Builds the context for EF Core design-time tools, using SQLite with local.db resolved against
 * the current working directory.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Belrirel.Ui.Data
{
    public class LocalDesignTimeDbContextFactory : IDesignTimeDbContextFactory<LocalDbContext>
    {
        public LocalDbContext CreateDbContext(string[] args)
        {
            var optionsBuilder = new DbContextOptionsBuilder<LocalDbContext>();
            optionsBuilder.UseSqlite("Data Source=local.db");

            var result = new LocalDbContext(optionsBuilder.Options);

            // local.db is deleted before the context is returned, so its data is gone each time
            // the tools call this factory.
            result.Database.EnsureDeleted();

            return result;
        }
    }
}
