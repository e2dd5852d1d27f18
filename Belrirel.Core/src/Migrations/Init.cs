/*
 * Reverses the Init schema migration for the Belrirel database context: its Down step removes
 * eleven tables by name through the migration builder, so rolling the database back past this
 * migration leaves none of them in place.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Belrirel.Core.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(Data.BelrirelDbContext))]
    [Migration("20231012201506_Init")]
    public partial class Init : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Tables are dropped one at a time in this listed order, so a table that another still
            // references must come later in the list.
            migrationBuilder.DropTable(
                name: "DrillConfigurations");

            migrationBuilder.DropTable(
                name: "DrillHandActionHistories");

            migrationBuilder.DropTable(
                name: "FavoriteSims");

            migrationBuilder.DropTable(
                name: "PostflopSimInfos");

            migrationBuilder.DropTable(
                name: "PreflopSimInfos");

            migrationBuilder.DropTable(
                name: "UpiBettingConfigurations");

            // Runs only after DrillHandActionHistories has gone.
            migrationBuilder.DropTable(
                name: "DrillHandHistories");

            migrationBuilder.DropTable(
                name: "SimPacks");

            migrationBuilder.DropTable(
                name: "DrillSessionHistories");

            migrationBuilder.DropTable(
                name: "RecalcConfiguartions");

            // Comes last, after SimPacks.
            migrationBuilder.DropTable(
                name: "SimPackLibraries");
        }
    }
}
