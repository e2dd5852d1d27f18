/*
 * Lets EF Core design-time tools such as migrations build a LocalDbContext without the app host,
 * pointing it at a local SQLite development file.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Belrirel.Ui.Data;

public class DesignTimeAppFactory : IDesignTimeDbContextFactory<LocalDbContext>
{
    public LocalDbContext CreateDbContext(string[] args)
    {
        var optionsBuilder = new DbContextOptionsBuilder<LocalDbContext>();
        optionsBuilder.UseSqlite("DataSource=belrirel.dev.db");
        return new LocalDbContext(optionsBuilder.Options);
    }
}
