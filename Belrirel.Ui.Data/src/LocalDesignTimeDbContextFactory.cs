using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Belrirel.Ui.Data
{
    // Design-time only — lets `dotnet ef` spin up LocalDbContext with a SQLite connection
    // without relying on the app's normal DI (which EF tooling can't use).
    public class LocalDesignTimeDbContextFactory : IDesignTimeDbContextFactory<LocalDbContext>
    {
        public LocalDbContext CreateDbContext(string[] args)
        {
            // The relative path resolves against the tool's working directory.
            var options = new DbContextOptionsBuilder<LocalDbContext>()
                .UseSqlite("Data Source=local.db")
                .Options;

            var context = new LocalDbContext(options);
            // This deletes the local.db file before the context is returned, so every tooling run
            // starts without a database.
            context.Database.EnsureDeleted();
            return context;
        }
    }
}
