/*
 * Maps RecalcConfiguration to the RecalcConfigurations table and keeps its betting configurations
 * inside that row as JSON.
 */
using Belrirel.Core.Solving;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Belrirel.Ui.Data.Entities;

public class RecalcConfigurationTypeConfiguration
    : IEntityTypeConfiguration<RecalcConfiguration>
{
    public void Configure(EntityTypeBuilder<RecalcConfiguration> builder)
    {
        builder.ToTable("RecalcConfigurations");

        // Owned entries get no table of their own; the whole list is written to one JSON column
        // and saved and loaded with its parent.
        builder
            .OwnsMany(c => c.BettingConfigurations)
            .ToJson("BettingConfigurations");
    }
}
