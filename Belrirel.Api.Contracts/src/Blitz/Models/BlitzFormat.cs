/*
 * Describes one Blitz format: names, table size, a Single stack size in big blinds and position
 * strings; strings and list default to empty.
 */
namespace Belrirel.Api.Contracts.Blitz.Models;

public class BlitzFormat
{
    public String FormatName { get; set; } = "";
    public String LibraryName { get; set; } = "";
    public Int32 TableSize { get; set; }
    public Single StackBb { get; set; }
    public List<String> Positions { get; set; } = [];
}
