using Belrirel.Api.Contracts.Drills.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Poker;

namespace Belrirel.Ui.Data.Entities;

public class DrillHandHistoryTypeConfiguration : IEntityTypeConfiguration<DrillHandHistory>
{
    /// <summary>
    /// No overrides, so EF Core conventions alone map hand histories.
    /// </summary>
    public void Configure(EntityTypeBuilder<DrillHandHistory> builder) { }
}
