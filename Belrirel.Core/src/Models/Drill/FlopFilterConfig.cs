/*
 * Holds a user-editable flop filter: top, mid and low card strings, maximum rank gaps between
 * them, and flags for paired and suit textures; the PropertyChanged weaver raises change
 * notifications from the setters.
 */
using System.ComponentModel;
using System.Text.Json;
using PropertyChanged;

namespace Belrirel.Core.Models.Drill;

[AddINotifyPropertyChangedInterface]
public class FlopFilterConfig : INotifyPropertyChanged
{
    public Guid Id { get; set; }
    public string Name { get; set; } = "";
    public string TopCard { get; set; } = string.Empty;
    public string MidCard { get; set; } = string.Empty;
    public string LowCard { get; set; } = string.Empty;
    public int MaxTopMidDistance { get; set; }
    public int MaxMidLowDistance { get; set; }

    public bool IncludeUnpaired { get; set; } = true;
    public bool IncludePaired { get; set; } = true;
    public bool IncludeTrips { get; set; } = true;

    public bool IncludeRainbow { get; set; } = true;
    public bool IncludeTwoTone { get; set; } = true;
    public bool IncludeMonotone { get; set; } = true;

    /// <summary>
    /// Serialises a new default config and the given one to JSON and compares the strings, so every
    /// public property must match, Id and Name included: a filter that only changed Name to "A" is
    /// not default, and null serialises to "null" and returns false.
    /// </summary>
    public static bool IsDefaultValues(FlopFilterConfig flopFilter)
    {
        var default_string = JsonSerializer.Serialize(new FlopFilterConfig());
        var custom_string = JsonSerializer.Serialize(flopFilter);
        return default_string == custom_string;
    }

    /// <summary>
    /// Declared to satisfy INotifyPropertyChanged; the woven setters raise it.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
}
