using Microsoft.EntityFrameworkCore.Migrations;

namespace Belrirel.Core.Migrations
{
    /// <inheritdoc />
    public partial class Init : Migration
    {
    }
}
