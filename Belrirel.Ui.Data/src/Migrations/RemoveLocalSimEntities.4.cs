#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Belrirel.Ui.Data.Migrations;

[DbContext(typeof(LocalDbContext))]
[Migration("20260427213819_RemoveLocalSimEntities")]
public partial class RemoveLocalSimEntities : Migration
{
}
