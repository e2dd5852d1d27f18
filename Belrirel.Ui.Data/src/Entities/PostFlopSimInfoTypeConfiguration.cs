/*
 * Maps PostflopSimInfo to the PostflopSimInfos table; nothing else is set here, so columns and
 * keys follow EF Core conventions.
 */
using Belrirel.Core.Sims.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belrirel.Ui.Data.Entities;

public class PostflopSimInfoTypeConfiguration : IEntityTypeConfiguration<PostflopSimInfo>
{
    public void Configure(EntityTypeBuilder<PostflopSimInfo> builder)
    {
        builder.ToTable("PostflopSimInfos");
    }
}
