using Belrirel.Ui.Data.Models.Drills;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Belrirel.Ui.Data.Entities;

public class DrillConfigsTypeConfiguration : IEntityTypeConfiguration<DrillConfiguration>
{
    public void Configure(EntityTypeBuilder<DrillConfiguration> builder)
    {
        builder.ToTable("DrillConfigs");

        // PokerSims, SimLibrary and SolverOptions are not mapped, so they are never saved or
        // loaded with a drill config (the SolverOptions column was dropped by
        // RemoveLocalSimEntities).
        builder.Ignore(x => x.PokerSims);
        builder.Ignore(x => x.SimLibrary);
        builder.Ignore(x => x.SolverOptions);

        // FlopFilter is stored as a JSON column in the DrillConfigs row, not a separate table.
        builder.OwnsOne(c => c.FlopFilter, b => b.ToJson());

        // Cloud sync looks up the configs that are not yet synced.
        builder.HasIndex(c => c.IsSynced);
    }
}
