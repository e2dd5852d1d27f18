/*
 * Removes the duplicate foreign-key columns ending in "1" (PokerSimId1, PreflopSimInfoId1,
 * SimLibraryId1), their indexes and constraints. It then recreates the SimLibraryId and PokerSimId
 * foreign keys with cascade delete. Up works in a fixed order: constraints first, then indexes,
 * then columns, then the new constraints. Down reverses this order. It restores the "1" columns
 * empty and puts cascade back on the "1" keys instead of the original ones.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    /// <inheritdoc />
    public partial class Remove1AppendedToForeignKeys : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Constraints that use the "1" columns must go before those columns' indexes and the
            // columns themselves; a column still referenced by a foreign key or index cannot be
            // dropped cleanly.
            migrationBuilder.DropForeignKey(
                name: "FK_PokerSims_PreflopSimInfos_PreflopSimInfoId1",
                table: "PokerSims");

            // The SimLibraryId column is kept. Its constraint is dropped only so it can be
            // recreated further down with cascade delete, since an existing foreign key's delete
            // action cannot be altered in place.
            migrationBuilder.DropForeignKey(
                name: "FK_PokerSims_SimLibraries_SimLibraryId",
                table: "PokerSims");

            migrationBuilder.DropForeignKey(
                name: "FK_PokerSims_SimLibraries_SimLibraryId1",
                table: "PokerSims");

            migrationBuilder.DropForeignKey(
                name: "FK_PostflopSimInfos_PokerSims_PokerSimId",
                table: "PostflopSimInfos");

            migrationBuilder.DropForeignKey(
                name: "FK_PostflopSimInfos_PokerSims_PokerSimId1",
                table: "PostflopSimInfos");

            // Each index here covers only a "1" column, so it must be removed before that column
            // is dropped.
            migrationBuilder.DropIndex(
                name: "IX_PostflopSimInfos_PokerSimId1",
                table: "PostflopSimInfos");

            migrationBuilder.DropIndex(
                name: "IX_PokerSims_PreflopSimInfoId1",
                table: "PokerSims");

            migrationBuilder.DropIndex(
                name: "IX_PokerSims_SimLibraryId1",
                table: "PokerSims");

            // Dropping these columns discards whatever values they held. Down adds them back as
            // nullable, so every existing row comes back with null and nothing is recovered.
            migrationBuilder.DropColumn(
                name: "PokerSimId1",
                table: "PostflopSimInfos");

            migrationBuilder.DropColumn(
                name: "PreflopSimInfoId1",
                table: "PokerSims");

            migrationBuilder.DropColumn(
                name: "SimLibraryId1",
                table: "PokerSims");

            // With cascade, deleting a SimLibraries row deletes its PokerSims rows. Through the
            // PostflopSimInfos constraint below, that in turn deletes those sims' postflop rows.
            migrationBuilder.AddForeignKey(
                name: "FK_PokerSims_SimLibraries_SimLibraryId",
                table: "PokerSims",
                column: "SimLibraryId",
                principalTable: "SimLibraries",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_PostflopSimInfos_PokerSims_PokerSimId",
                table: "PostflopSimInfos",
                column: "PokerSimId",
                principalTable: "PokerSims",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // These constraints are dropped first so Down can recreate them at the end without an
            // onDelete action. That is the delete behaviour they had before Up.
            migrationBuilder.DropForeignKey(
                name: "FK_PokerSims_SimLibraries_SimLibraryId",
                table: "PokerSims");

            migrationBuilder.DropForeignKey(
                name: "FK_PostflopSimInfos_PokerSims_PokerSimId",
                table: "PostflopSimInfos");

            // The column type is "TEXT" to match how the model stores Guid keys. It is nullable so
            // the column can be added to tables that already contain rows.
            migrationBuilder.AddColumn<Guid>(
                name: "PokerSimId1",
                table: "PostflopSimInfos",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<Guid>(
                name: "PreflopSimInfoId1",
                table: "PokerSims",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<Guid>(
                name: "SimLibraryId1",
                table: "PokerSims",
                type: "TEXT",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_PostflopSimInfos_PokerSimId1",
                table: "PostflopSimInfos",
                column: "PokerSimId1");

            migrationBuilder.CreateIndex(
                name: "IX_PokerSims_PreflopSimInfoId1",
                table: "PokerSims",
                column: "PreflopSimInfoId1");

            migrationBuilder.CreateIndex(
                name: "IX_PokerSims_SimLibraryId1",
                table: "PokerSims",
                column: "SimLibraryId1");

            // Foreign keys are added only after the columns and indexes they depend on exist.
            // Constraints on the original columns get no onDelete, while the "1" constraints get
            // cascade, which reverses Up's change.
            migrationBuilder.AddForeignKey(
                name: "FK_PokerSims_PreflopSimInfos_PreflopSimInfoId1",
                table: "PokerSims",
                column: "PreflopSimInfoId1",
                principalTable: "PreflopSimInfos",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_PokerSims_SimLibraries_SimLibraryId",
                table: "PokerSims",
                column: "SimLibraryId",
                principalTable: "SimLibraries",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_PokerSims_SimLibraries_SimLibraryId1",
                table: "PokerSims",
                column: "SimLibraryId1",
                principalTable: "SimLibraries",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_PostflopSimInfos_PokerSims_PokerSimId",
                table: "PostflopSimInfos",
                column: "PokerSimId",
                principalTable: "PokerSims",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_PostflopSimInfos_PokerSims_PokerSimId1",
                table: "PostflopSimInfos",
                column: "PokerSimId1",
                principalTable: "PokerSims",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
