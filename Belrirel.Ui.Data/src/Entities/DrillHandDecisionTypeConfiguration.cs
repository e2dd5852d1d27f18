/*
 * Leaves DrillHandDecision entirely to EF Core conventions, because Configure sets no table name,
 * keys, indexes or owned types.
 */
using Belrirel.Api.Contracts.Drills.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belrirel.Ui.Data.Entities;

public class DrillHandDecisionTypeConfiguration : IEntityTypeConfiguration<DrillHandDecision>
{
    public void Configure(EntityTypeBuilder<DrillHandDecision> builder) { }
}
