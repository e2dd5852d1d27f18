/*
 * Maps SimLibrary to the SimLibraries table with a one-to-many link to its poker sims.
 */
using Belrirel.Core.Sims.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belrirel.Ui.Data.Entities;

public class SimLibraryTypeConfiguration : IEntityTypeConfiguration<SimLibrary>
{
    public void Configure(EntityTypeBuilder<SimLibrary> builder)
    {
        builder.ToTable("SimLibraries");

        // Sims point back through SimLibraryId with no navigation to the library, and deleting a
        // library also deletes its sims.
        builder
            .HasMany(sl => sl.PokerSims)
            .WithOne()
            .HasForeignKey(ps => ps.SimLibraryId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
