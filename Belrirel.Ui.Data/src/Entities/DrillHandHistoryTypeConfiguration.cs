using Belrirel.Api.Contracts.Drills.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Poker;

namespace Belrirel.Ui.Data.Entities;

public class DrillHandHistoryTypeConfiguration : IEntityTypeConfiguration<DrillHandHistory>
{
    /// <summary>
    /// EF Core conventions map hand histories; only the indexes for the unsynced-hands lookup and
    /// the PlayedAt ordering are added.
    /// </summary>
    public void Configure(EntityTypeBuilder<DrillHandHistory> builder)
    {
        builder.HasIndex(h => h.IsSynced);
        builder.HasIndex(h => h.PlayedAt);
    }
}
