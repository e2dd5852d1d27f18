/*
 * An Entity Framework Core migration whose Up step deletes five simulation-related tables and one
 * column of DrillConfigs from the local database schema.
 */
#pragma warning disable CA1861
#pragma warning disable MA0048 // Migration class names are defined by EF convention

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations;

/// <summary>
/// Migration: RemoveLocalSimEntities
/// </summary>
[DbContext(typeof(LocalDbContext))]
[Migration("20260427213819_RemoveLocalSimEntities")]
public partial class RemoveLocalSimEntities : Migration {
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder) {
	// Dropping a table also discards every row stored in it; the five drops run in the order
	// listed.
	migrationBuilder.DropTable(name: "PostflopSimInfos");

	migrationBuilder.DropTable(name: "RecalcConfigurations");

	migrationBuilder.DropTable(name: "PokerSims");

	migrationBuilder.DropTable(name: "PreflopSimInfos");

	migrationBuilder.DropTable(name: "SimLibraries");

	// Only the SolverOptions column is removed; DrillConfigs keeps its other columns and rows, but
	// values held in this column are lost.
	migrationBuilder.DropColumn(name: "SolverOptions", table: "DrillConfigs");
    }
}
