/*
 * Holds settable options: three card strings that default to empty, six Include flags that default
 * to true, and two integer distance limits that default to zero.
 */
namespace Belrirel.Core.Drills;

public class FlopFilterOptions
{
	public string Name { get; set; } = "";
	public string TopCard { get; set; } = "";
	public string MidCard { get; set; } = "";
	public string LowCard { get; set; } = "";

	public bool IncludeUnpaired { get; set; } = true;
	public bool IncludePaired { get; set; } = true;
	public bool IncludeTrips { get; set; } = true;
	public bool IncludeRainbow { get; set; } = true;
	public bool IncludeTwoTone { get; set; } = true;
	public bool IncludeMonotone { get; set; } = true;

	public int MaxTopMidDistance { get; set; }
	public int MaxMidLowDistance { get; set; }
}
