using System;
using System.Linq;
using Belrirel.Core.Sims.Models;

namespace Belrirel.Ui.Features.SimPicker;

/// <summary>
/// Render-time interpretation of a <see cref="SimLibrary"/>'s naming conventions: the one place the
/// display labels for packs and game formats are built.
/// </summary>
public static class PackLabels
{
    /// <summary>Builds a pack's group title from its own <see cref="SimLibrary.TableSize"/> (6
    /// produces "6max", 2 produces "Heads-Up").</summary>
    public static string Title(SimLibrary library)
    {
        int size = library.TableSize;
        // Any size other than 2 takes the numeric form, so 9 gives "9max".
        return size == 2 ? "Heads-Up" : $"{size}max";
    }

    /// <summary>A pack's variant: its <see cref="SimLibrary.ShortName"/> when set, otherwise its
    /// <see cref="SimLibrary.Name"/>.</summary>
    public static string Variant(SimLibrary library)
    {
        // A whitespace-only ShortName counts as unset and falls back to Name.
        if (!string.IsNullOrWhiteSpace(library.ShortName))
            return library.ShortName;

        return library.Name;
    }

    /// <summary>The flop coverage of a pack, derived from its own contents rather than carried as
    /// data: all flops when any of its sims has postflop data, otherwise preflop only.</summary>
    public static PackCoverage Coverage(SimLibrary library) =>
        library.PokerSims.Any(sim => sim.PostflopSimInfos.Count > 0)
            ? PackCoverage.AllFlops
            : PackCoverage.PreflopOnly;

    /// <summary>A pack's <see cref="PackCoverage"/> as a short display token.</summary>
    public static string Coverage(PackCoverage coverage) =>
        coverage switch
        {
            PackCoverage.PreflopOnly => "Preflop only",
            _ => "All flops",
        };

    /// <summary>The shared game-format suffixes that <see cref="GameFormat"/> strips.</summary>
    private static readonly string[] Suffixes = new[] { " Games", " Game" };

    /// <summary>A game-format name with its shared suffix stripped, for display.</summary>
    public static string GameFormat(string gameFormatName)
    {
        // Null, empty or whitespace-only input comes back unchanged.
        if (string.IsNullOrWhiteSpace(gameFormatName))
            return gameFormatName;

        foreach (var suffix in Suffixes)
        {
            if (gameFormatName.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                return gameFormatName[..^suffix.Length].TrimEnd();
        }

        return gameFormatName;
    }

    /// <summary>Sort rank for the known game formats: Cash first, then MTT, then HU SnG, then Spins;
    /// anything else ranks last.</summary>
    public static int GameFormatRank(string gameFormatName)
    {
        // The checks run in order and the first hit wins, so a name containing both "Cash" and
        // "MTT" ranks 1. Matching is a case-insensitive substring test, so "cash game" also ranks
        // 1.
        if (gameFormatName.Contains("Cash", StringComparison.OrdinalIgnoreCase)) return 1;
        if (gameFormatName.Contains("MTT", StringComparison.OrdinalIgnoreCase)) return 2;
        if (gameFormatName.Contains("HU SnG", StringComparison.OrdinalIgnoreCase)) return 3;
        if (gameFormatName.Contains("Spins", StringComparison.OrdinalIgnoreCase)) return 4;
        return 5;
    }
}
