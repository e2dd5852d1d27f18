/*
 * Adds a non-nullable IsRetired flag to the SimLibraries and PokerSims tables, and Down drops both
 * columns to undo it.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddIsRetired : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default fills every existing row, which the NOT NULL column requires; the
            // bool is stored as INTEGER, so false is 0.
            migrationBuilder.AddColumn<bool>(
                name: "IsRetired",
                table: "SimLibraries",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // Same column and default as above, applied to PokerSims.
            migrationBuilder.AddColumn<bool>(
                name: "IsRetired",
                table: "PokerSims",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards any retired flags already set, so rolling back and reapplying
            // resets all rows to false.
            migrationBuilder.DropColumn(
                name: "IsRetired",
                table: "SimLibraries");

            migrationBuilder.DropColumn(
                name: "IsRetired",
                table: "PokerSims");
        }
    }
}
