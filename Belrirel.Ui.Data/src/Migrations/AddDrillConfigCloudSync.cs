/*
 * Migrates DrillConfigs from one poker-sim id to a JSON list of ids and adds sync-tracking
 * columns; Down reverses it, keeping only the first listed id.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddDrillConfigCloudSync : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "PokerSimId",
                table: "DrillConfigs",
                newName: "PokerSimIds");

            // Runs after the rename so the new column name resolves; SQLite's json_array wraps
            // each existing value, so 'abc' becomes '["abc"]'.
            migrationBuilder.Sql(
                "UPDATE \"DrillConfigs\" SET \"PokerSimIds\" = json_array(\"PokerSimIds\");");

            // Existing rows receive false, so every row starts as not synced.
            migrationBuilder.AddColumn<bool>(
                name: "IsSynced",
                table: "DrillConfigs",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // Nullable, so existing rows start with no value.
            migrationBuilder.AddColumn<Guid>(
                name: "ServerConfigId",
                table: "DrillConfigs",
                type: "TEXT",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_DrillConfigs_IsSynced",
                table: "DrillConfigs",
                column: "IsSynced");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index is dropped before the column it covers.
            migrationBuilder.DropIndex(
                name: "IX_DrillConfigs_IsSynced",
                table: "DrillConfigs");

            migrationBuilder.DropColumn(
                name: "IsSynced",
                table: "DrillConfigs");

            migrationBuilder.DropColumn(
                name: "ServerConfigId",
                table: "DrillConfigs");

            // Runs before the rename back; ids after the first are lost, and an empty or null list
            // takes the fixed default.
            migrationBuilder.Sql(
                "UPDATE \"DrillConfigs\" SET \"PokerSimIds\" = COALESCE(json_extract(\"PokerSimIds\", '$[0]'), '00000000-0000-0000-0000-000000000000');");

            migrationBuilder.RenameColumn(
                name: "PokerSimIds",
                table: "DrillConfigs",
                newName: "PokerSimId");
        }
    }
}
