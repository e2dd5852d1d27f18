/*
 * Reverses the removal of the local simulation entities in an Entity Framework Core migration run
 * against SQLite: it restores the SolverOptions column on DrillConfigs and rebuilds five tables
 * with their keys, foreign keys and indexes. Creation order follows the references:
 * PreflopSimInfos and SimLibraries come before PokerSims, which points at both, and PokerSims
 * comes before PostflopSimInfos, which points at it. Indexes come last because each one needs its
 * table to exist. Only structure is rebuilt; no rows are inserted, so rolling back yields empty
 * tables.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations;

/// <inheritdoc />
public partial class RemoveLocalSimEntities : Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The column is required, so the default of "{}" gives every existing DrillConfigs row a
        // value; SQLite refuses to add a NOT NULL column without a non-null default to a table.
        migrationBuilder.AddColumn<string>(
            name: "SolverOptions",
            table: "DrillConfigs",
            type: "TEXT",
            nullable: false,
            defaultValue: "{}");

        // Ids are Guids kept in TEXT columns, and the other fields map onto SQLite's TEXT, REAL
        // and INTEGER storage classes. This table must exist before PokerSims because PokerSims
        // holds a foreign key to it.
        migrationBuilder.CreateTable(
            name: "PreflopSimInfos",
            columns: table => new
            {
                Id = table.Column<Guid>(type: "TEXT", nullable: false),
                Ante = table.Column<float>(type: "REAL", nullable: false),
                BigBlind = table.Column<float>(type: "REAL", nullable: false),
                PlayerCount = table.Column<int>(type: "INTEGER", nullable: false),
                Position = table.Column<string>(type: "TEXT", nullable: false),
                PotSize = table.Column<float>(type: "REAL", nullable: false),
                RaiseSize = table.Column<float>(type: "REAL", nullable: false),
                Raises = table.Column<int>(type: "INTEGER", nullable: false),
                SmallBlind = table.Column<float>(type: "REAL", nullable: false),
                StartingStack = table.Column<string>(type: "TEXT", nullable: false),
                StraddleCount = table.Column<int>(type: "INTEGER", nullable: false),
                StraddleEnabled = table.Column<int>(type: "INTEGER", nullable: false),
                StraddleType = table.Column<int>(type: "INTEGER", nullable: false)
            },
            constraints: table =>
            {
                // Id is the primary key, and it is what PokerSims.PreflopSimInfoId points at.
                table.PrimaryKey("PK_PreflopSimInfos", x => x.Id);
            });

        // The constraints lambda is empty, so this table gets no primary key and no foreign keys;
        // DrillConfigId is a plain TEXT value, and the database does not check it against
        // DrillConfigs.
        migrationBuilder.CreateTable(
            name: "RecalcConfigurations",
            columns: table => new
            {
                Id = table.Column<Guid>(type: "TEXT", nullable: false),
                DrillConfigId = table.Column<string>(type: "TEXT", nullable: false),
                IntermediatePrecision = table.Column<float>(type: "REAL", nullable: false),
                PreFlopActions = table.Column<string>(type: "TEXT", nullable: true)
            },
            constraints: table => { });

        // Only BombAnteAmount and BombAnte accept nulls here; CreatedAt and UpdatedAt are required
        // TEXT values.
        migrationBuilder.CreateTable(
            name: "SimLibraries",
            columns: table => new
            {
                Id = table.Column<Guid>(type: "TEXT", nullable: false),
                Ante = table.Column<float>(type: "REAL", nullable: false),
                AnteStructure = table.Column<string>(type: "TEXT", nullable: false),
                BlindStructure = table.Column<string>(type: "TEXT", nullable: false),
                BombAnteAmount = table.Column<int>(type: "INTEGER", nullable: true),
                BombAnte = table.Column<string>(type: "TEXT", nullable: true),
                BombAnteEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                CreatedAt = table.Column<string>(type: "TEXT", nullable: false),
                Description = table.Column<string>(type: "TEXT", nullable: false),
                Format = table.Column<string>(type: "TEXT", nullable: false),
                BigBlind = table.Column<float>(type: "REAL", nullable: false),
                SmallBlind = table.Column<float>(type: "REAL", nullable: false),
                Name = table.Column<string>(type: "TEXT", nullable: false),
                UpdatedAt = table.Column<string>(type: "TEXT", nullable: false),
                StartingStack = table.Column<int>(type: "INTEGER", nullable: false),
                StraddleEnabled = table.Column<int>(type: "INTEGER", nullable: false),
                StraddleType = table.Column<int>(type: "INTEGER", nullable: false)
            },
            constraints: table =>
            {
                // Id is the primary key that PokerSims.SimLibraryId points at.
                table.PrimaryKey("PK_SimLibraries", x => x.Id);
            });

        // Both foreign key columns are nullable, so a sim can exist without preflop info and
        // without a library.
        migrationBuilder.CreateTable(
            name: "PokerSims",
            columns: table => new
            {
                Id = table.Column<Guid>(type: "TEXT", nullable: false),
                PreflopSimInfoId = table.Column<Guid>(type: "TEXT", nullable: true),
                TotalPot = table.Column<float>(type: "REAL", nullable: false),
                BombAnteEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                BigBlind = table.Column<float>(type: "REAL", nullable: false),
                SmallBlind = table.Column<float>(type: "REAL", nullable: false),
                Position = table.Column<string>(type: "TEXT", nullable: false),
                SimLibraryId = table.Column<Guid>(type: "TEXT", nullable: true),
                Format = table.Column<string>(type: "TEXT", nullable: false),
                PlayerCount = table.Column<int>(type: "INTEGER", nullable: false),
                StraddleEnabled = table.Column<int>(type: "INTEGER", nullable: false),
                StraddleType = table.Column<int>(type: "INTEGER", nullable: false)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_PokerSims", x => x.Id);
                // No onDelete is given for this key, so deleting a PreflopSimInfos row does not
                // cascade to the PokerSims row that points at it.
                table.ForeignKey(
                    name: "FK_PokerSims_PreflopSimInfos_PreflopSimInfoId",
                    column: x => x.PreflopSimInfoId,
                    principalTable: "PreflopSimInfos",
                    principalColumn: "Id");
                // Cascade means deleting a SimLibraries row deletes its PokerSims rows. Through
                // the PostflopSimInfos key below, it then also deletes their postflop rows, for
                // example a library, one sim and three postflop infos all go in one delete.
                table.ForeignKey(
                    name: "FK_PokerSims_SimLibraries_SimLibraryId",
                    column: x => x.SimLibraryId,
                    principalTable: "SimLibraries",
                    principalColumn: "Id",
                    onDelete: ReferentialAction.Cascade);
            });

        // Created last among the tables because its PokerSimId foreign key needs PokerSims to
        // exist.
        migrationBuilder.CreateTable(
            name: "PostflopSimInfos",
            columns: table => new
            {
                Id = table.Column<Guid>(type: "TEXT", nullable: false),
                Balance = table.Column<float>(type: "REAL", nullable: false),
                Iters = table.Column<float>(type: "REAL", nullable: false),
                PotSize = table.Column<int>(type: "INTEGER", nullable: false),
                Hands = table.Column<string>(type: "TEXT", nullable: false),
                PokerSimId = table.Column<Guid>(type: "TEXT", nullable: true),
                Round = table.Column<int>(type: "INTEGER", nullable: false),
                PlayerCount = table.Column<int>(type: "INTEGER", nullable: false),
                RangeMetadata = table.Column<string>(type: "TEXT", nullable: false),
                Ante = table.Column<float>(type: "REAL", nullable: false),
                BigBlind = table.Column<float>(type: "REAL", nullable: false),
                StartingStack = table.Column<int>(type: "INTEGER", nullable: false),
                SmallBlind = table.Column<float>(type: "REAL", nullable: false),
                Target = table.Column<string>(type: "TEXT", nullable: false),
                StraddleCount = table.Column<int>(type: "INTEGER", nullable: false),
                StraddleEnabled = table.Column<int>(type: "INTEGER", nullable: false),
                StraddleType = table.Column<int>(type: "INTEGER", nullable: false)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_PostflopSimInfos", x => x.Id);
                // Cascade means deleting a PokerSims row also deletes every PostflopSimInfos row
                // whose PokerSimId matches it.
                table.ForeignKey(
                    name: "FK_PostflopSimInfos_PokerSims_PokerSimId",
                    column: x => x.PokerSimId,
                    principalTable: "PokerSims",
                    principalColumn: "Id",
                    onDelete: ReferentialAction.Cascade);
            });

        // The unique index means each PreflopSimInfos row can be used by at most one PokerSim,
        // making the link one-to-one. SQLite treats NULLs in a unique index as distinct, so any
        // number of sims without preflop info can coexist.
        migrationBuilder.CreateIndex(
            name: "IX_PokerSims_PreflopSimInfoId",
            table: "PokerSims",
            column: "PreflopSimInfoId",
            unique: true);

        // This index is not unique, so one library can hold many sims. It speeds up lookups by
        // library and the cascade delete from SimLibraries.
        migrationBuilder.CreateIndex(
            name: "IX_PokerSims_SimLibraryId",
            table: "PokerSims",
            column: "SimLibraryId");

        // This index is not unique, so one PokerSim can own many postflop infos. It serves the
        // cascade from PokerSims and lookups by sim.
        migrationBuilder.CreateIndex(
            name: "IX_PostflopSimInfos_PokerSimId",
            table: "PostflopSimInfos",
            column: "PokerSimId");
    }
}
