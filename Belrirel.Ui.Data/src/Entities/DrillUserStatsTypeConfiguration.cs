/*
 * Maps DrillUserStats to a table named DrillUserStats; nothing else is set here, so columns and
 * keys follow EF Core conventions.
 */
using Belrirel.Api.Contracts.Drills.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belrirel.Ui.Data.Entities;

public class DrillUserStatsTypeConfiguration : IEntityTypeConfiguration<DrillUserStats>
{
    public void Configure(EntityTypeBuilder<DrillUserStats> builder)
    {
        builder.ToTable("DrillUserStats");
    }
}
