/*
 * Defines the first schema step for LocalDbContext on SQLite. Up creates two independent tables,
 * DrillConfigs and PreflopSimInfos, and Down drops them to undo that step. The attributes bind the
 * migration to LocalDbContext under its migration ID, which the migrations tooling uses to order
 * and record applied migrations. Neither table references the other, so the order of creation and
 * dropping carries no dependency.
 */
using Belrirel.Ui.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Sqlite;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(LocalDbContext))]
    [Migration("20250706205901_InitialMigration")]
    public partial class InitialMigration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every column is NOT NULL. Percentage fields are stored as TEXT, not numbers, so
            // their format is decided by the code that reads and writes them. Only RftSize has a
            // database default (300), so an insert that omits any other column fails.
            migrationBuilder.CreateTable(
                name: "DrillConfigs",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: false),
                    RftSize = table.Column<int>(type: "INTEGER", nullable: false, defaultValue: 300),
                    Positions = table.Column<string>(type: "TEXT", nullable: false),
                    RaisePct = table.Column<string>(type: "TEXT", nullable: false),
                    CallPct = table.Column<string>(type: "TEXT", nullable: false),
                    SqueezePct = table.Column<string>(type: "TEXT", nullable: false),
                    ThreeBetPct = table.Column<string>(type: "TEXT", nullable: false),
                    FourBetPct = table.Column<string>(type: "TEXT", nullable: false),
                    FiveBetPct = table.Column<string>(type: "TEXT", nullable: false),
                    AllInPct = table.Column<string>(type: "TEXT", nullable: false),
                    FoldPct = table.Column<string>(type: "TEXT", nullable: false),
                    RevShoveAllPct = table.Column<string>(type: "TEXT", nullable: false),
                    Position = table.Column<string>(type: "TEXT", nullable: false),
                    TablePosition = table.Column<string>(type: "TEXT", nullable: false),
                    TableStack = table.Column<string>(type: "TEXT", nullable: false),
                    TableStackBB = table.Column<string>(type: "TEXT", nullable: false),
                    TableBuyin = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Id is an INTEGER primary key with the Sqlite:Autoincrement annotation, so
                    // SQLite generates it and does not reuse a value after a row is deleted.
                    table.PrimaryKey("PK_DrillConfigs", x => x.Id);
                });

            // This table repeats the percentage columns of DrillConfigs but has no position or
            // table columns. Its RftSize has no default, so every insert must supply it.
            migrationBuilder.CreateTable(
                name: "PreflopSimInfos",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    RftSize = table.Column<int>(type: "INTEGER", nullable: false),
                    Command = table.Column<string>(type: "TEXT", nullable: false),
                    RandomSeed = table.Column<string>(type: "TEXT", nullable: false),
                    RaisePct = table.Column<string>(type: "TEXT", nullable: false),
                    CallPct = table.Column<string>(type: "TEXT", nullable: false),
                    SqueezePct = table.Column<string>(type: "TEXT", nullable: false),
                    ThreeBetPct = table.Column<string>(type: "TEXT", nullable: false),
                    FourBetPct = table.Column<string>(type: "TEXT", nullable: false),
                    FiveBetPct = table.Column<string>(type: "TEXT", nullable: false),
                    AllInPct = table.Column<string>(type: "TEXT", nullable: false),
                    FoldPct = table.Column<string>(type: "TEXT", nullable: false),
                    RevShoveAllPct = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Keyed the same way as DrillConfigs, with an autoincrementing Id that the
                    // database assigns.
                    table.PrimaryKey("PK_PreflopSimInfos", x => x.Id);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // No foreign keys join the two tables, so either can be dropped first. Dropping them
            // deletes all stored rows.
            migrationBuilder.DropTable(
                name: "DrillConfigs");

            // After this drop, the schema matches its state before Up ran.
            migrationBuilder.DropTable(
                name: "PreflopSimInfos");
        }
    }
}
