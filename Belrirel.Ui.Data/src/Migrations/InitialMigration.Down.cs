/*
 * Reverts InitialMigration by dropping six tables; EF Core runs Down when the database is rolled
 * back past this migration.
 */
using Belrirel.Ui.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    /// <inheritdoc />
    public partial class InitialMigration : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // DropTable removes each table along with its rows, so rolling back loses all stored
            // data.
            migrationBuilder.DropTable(
                name: "DrillConfigs");

            migrationBuilder.DropTable(
                name: "PostflopSimInfos");

            migrationBuilder.DropTable(
                name: "RecalcConfigurations");

            migrationBuilder.DropTable(
                name: "PokerSims");

            migrationBuilder.DropTable(
                name: "PreflopSimInfos");

            // SimLibraries goes last because a table cannot be dropped while another table still
            // holds a foreign key to it.
            migrationBuilder.DropTable(
                name: "SimLibraries");
        }
    }
}
