using System.Collections.Generic;
using System.Linq;

namespace Belrirel.Ui.Features.SimResolver;

/// <summary>
/// A named incentive vector. A run is matched to a profile by its
/// <see cref="Incentives"/>, not by its name.
/// </summary>
public sealed record SolverProfile(string Name, SolverIncentives Incentives, string? Description = null)
{
    public const string CustomName = "Custom";

    public static SolverProfile Gto { get; } = new(
        "GTO",
        SolverIncentives.None,
        "Plays perfect");

    /// <summary>
    /// GTO and the common departures from it, named by how they deviate.
    /// </summary>
    public static IReadOnlyList<SolverProfile> Presets { get; } =
    [
        Gto,
        new("Nit",
            new(6.5, 2.0, 0.0, -2.5),
            "Passive, folds too much"),
        new("Calling Station",
            new(0.0, 2.0, 5.0, -2.5),
            "Calls too much"),
        new("Maniac",
            new(-6.0, 0.0, 2.5, 5.5),
            "Overly aggressive"),
        new("TAG",
            new(2.5, 1.5, -2.0, 0.0),
            "Tight and aggressive reg"),
        new("LAG",
            new(-3.5, 0.0, 0.0, 3.5),
            "Loose and aggressive reg"),
    ];

    /// <summary>
    /// The result has no description and is not added to any list.
    /// </summary>
    public static SolverProfile Custom(SolverIncentives incentives) => new(CustomName, incentives);

    /// <summary>
    /// The first profile whose incentives match, across the presets and every saved
    /// one. Incentives that match nothing read as <see cref="CustomName"/>; none at all
    /// read as GTO.
    /// </summary>
    public static SolverProfile For(SolverIncentives? incentives, IEnumerable<SolverProfile>? saved = null)
    {
        // A run with no incentives at all counts as GTO, never as Custom.
        if (incentives is null) return Gto;
        // Presets come first, so a saved profile with the same vector as a preset reads as that
        // preset.
        var all = Presets.Concat(saved ?? System.Array.Empty<SolverProfile>());
        // Exact double equality: 2.5 and 2.5000001 differ, and the second falls back to Custom.
        return all.FirstOrDefault(p => p.Incentives == incentives) ?? Custom(incentives);
    }

    public static bool IsNamed(string name, string other)
        => string.Equals(name.Trim(), other.Trim(), System.StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Trimmed and case-insensitive, so " nit " or "custom" is reserved too.
    /// </summary>
    public static bool IsReservedName(string name)
        => IsNamed(name, CustomName) || Presets.Any(preset => IsNamed(preset.Name, name));
}
