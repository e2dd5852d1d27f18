using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    /// <inheritdoc />
    public partial class RemoveLocalSimEntities : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {

        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }
    }
}
