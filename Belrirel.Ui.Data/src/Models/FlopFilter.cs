/*
 * Plain settings object for flops, made of three card strings, two distance limits, and flags for
 * pairing and suit patterns.
 */
namespace Belrirel.Ui.Data.Models
{
    public class FlopFilter
    {
        public string Name { get; set; } = "";
        public string TopCard { get; set; } = "";
        public string MidCard { get; set; } = "";
        public string LowCard { get; set; } = "";
        public int MaxTopMidDistance { get; set; }
        public int MaxMidLowDistance { get; set; }

        /// <summary>
        /// All six include flags default to true, so a new filter excludes no pairing or suit
        /// category; card strings start empty and both distances at zero.
        /// </summary>
        public bool IncludeUnpaired { get; set; } = true;
        public bool IncludePaired { get; set; } = true;
        public bool IncludeTrips { get; set; } = true;

        public bool IncludeRainbow { get; set; } = true;
        public bool IncludeTwoTone { get; set; } = true;
        public bool IncludeMonotone { get; set; } = true;
    }
}
