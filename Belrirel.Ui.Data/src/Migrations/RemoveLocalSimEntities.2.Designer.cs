using Belrirel.Ui.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    [DbContext(typeof(LocalDbContext))]
    [Migration("20260427213819_RemoveLocalSimEntities")]
    public partial class RemoveLocalSimEntities : Migration
    {
    }
}
