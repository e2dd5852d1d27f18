/*
 * Entity Framework model for the local store. Account.Sessions and Session.State are each mapped
 * through StateConverter, so both are stored as JSON strings. PlayerState is excluded from the
 * model so EF does not try to map it as an entity.
 */
using Belrirel.Ui.Data.Converters;
using Microsoft.EntityFrameworkCore;
using Poker.Utility;

namespace Belrirel.Ui.Data;

public class LocalDbContext(DbContextOptions<LocalDbContext> options) : DbContext(options)
{
    public DbSet<Account> Accounts { get; set; } = null!;
    public DbSet<Group> Groups { get; set; } = null!;
    public DbSet<Session> Sessions { get; set; } = null!;

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Account>(a =>
        {
            a.Property(s => s.Sessions)
                .Metadata
                .SetValueConverter(new StateConverter<List<Session>>());
        });
        modelBuilder.Entity<Group>();
        modelBuilder.Entity<Session>(s =>
        {
            s.Property(s => s.State)
                .Metadata
                .SetValueConverter(new StateConverter<SessionState>());
        });
        modelBuilder.Ignore<PlayerState>();
    }
}
