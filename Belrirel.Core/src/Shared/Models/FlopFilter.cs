/*
 * Describes which flops a drill may use: strings for the top, middle and low cards, switches for
 * pairing and suit categories, and two rank-distance limits. Every Include flag starts true, so a
 * new filter admits all categories, while both distances start at 0.
 */
namespace Belrirel.Core.Shared.Models
{
    public class FlopFilter
    {
        // === NAME ===
        public string Name { get; set; } = "";

        // === TEXTURE ===
        public string TopCard { get; set; } = "";
        public string MidCard { get; set; } = "";
        public string LowCard { get; set; } = "";

        // === ALL POSSIBLE FLOPS ===
        public bool IncludeUnpaired { get; set; } = true;
        public bool IncludePaired { get; set; } = true;
        public bool IncludeTrips { get; set; } = true;
        public bool IncludeRainbow { get; set; } = true;
        public bool IncludeTwoTone { get; set; } = true;
        public bool IncludeMonotone { get; set; } = true;

        // === PAIRING ===
        public int MaxTopMidDistance { get; set; }

        // === CONNECTIVITY ===
        public int MaxMidLowDistance { get; set; }
    }
}
