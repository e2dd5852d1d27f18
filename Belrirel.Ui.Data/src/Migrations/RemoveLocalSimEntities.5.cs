using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Migrations.Operations.Builders;
using Microsoft.EntityFrameworkCore.Migrations.Operations;

#nullable disable

namespace Belrirel.Ui.Data.Migrations;

[DbContext(typeof(LocalDbContext))]
[Migration("20260427213819_RemoveLocalSimEntities")]
public partial class RemoveLocalSimEntities : Migration
{
}
