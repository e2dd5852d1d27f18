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

        // PokerSim and SimLibrary are not mapped, so they are never saved or loaded with a drill
        // config.
        builder.Ignore(x => x.PokerSim);
        builder.Ignore(x => x.SimLibrary);

        // FlopFilter is stored as a JSON column in the DrillConfigs row, not a separate table.
        builder.OwnsOne(c => c.FlopFilter, b => b.ToJson());

        builder.OwnsOne(
            c => c.SolverOptions,
            b =>
            {
                b.ToJson();
                // RecalcConfiguration is left out of the SolverOptions JSON, so it is not
                // persisted here.
                b.Ignore(x => x.RecalcConfiguration);
            }
        );
    }
}
