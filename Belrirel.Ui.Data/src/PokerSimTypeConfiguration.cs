/*
 * Maps PokerSim to the PokerSims table and links it to its postflop infos and its single preflop
 * info.
 */
using Belrirel.Core.Sims.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belrirel.Ui.Data;

public class PokerSimTypeConfiguration : IEntityTypeConfiguration<PokerSim>
{
    public void Configure(EntityTypeBuilder<PokerSim> builder)
    {
        builder.ToTable("PokerSims");

        // Each PostflopSimInfo holds a PokerSimId with no back navigation; deleting a sim also
        // deletes its postflop infos.
        builder.HasMany(ps => ps.PostflopSimInfos)
               .WithOne()
               .HasForeignKey(psi => psi.PokerSimId)
               .OnDelete(DeleteBehavior.Cascade);

        // The key PreflopSimInfoId sits on PokerSim, making the sim the dependent side, so the
        // cascade removes the PokerSim when its PreflopSimInfo is deleted, not the reverse.
        builder.HasOne(s => s.PreflopSimInfo)
               .WithOne()
               .HasForeignKey<PokerSim>(s => s.PreflopSimInfoId)
               .OnDelete(DeleteBehavior.Cascade);
    }
}
