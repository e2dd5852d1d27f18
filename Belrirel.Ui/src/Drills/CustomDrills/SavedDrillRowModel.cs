/*
 * Builds the view-model for one row in a list of saved drills. The constructor copies the commands
 * and display text from a drill configuration and builds a one-time "saved ... ago" summary. When
 * a sim library is attached, it also caches that library's table size, its name and the first
 * sim's starting stacks for searching. MatchesSearchTerm tests a term against the node id, text
 * fields, positions and then numeric amounts. IsSelected is the only state that changes after
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Ui.Data.Models.Drills;
using Poker.Enums;
using Belrirel.Core.Drills;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public sealed partial class SavedDrillRowModel : ObservableObject
{
    /// <summary>
    /// Stays null when the configuration has no sim library, so numeric search then matches stacks
    /// only.
    /// </summary>
    private readonly int? _tableSize;
    [ObservableProperty]
    private bool _isSelected;
    private readonly string _packName = "";
    private readonly IReadOnlyList<float> _stacks = [];

    public SavedDrillRowModel(
        DrillConfiguration configuration,
        ICommand toggleCommand,
        ICommand editCommand,
        ICommand deleteCommand)
    {
        Configuration = configuration;
        ToggleCommand = toggleCommand;
        EditCommand = editCommand;
        DeleteCommand = deleteCommand;
        Name = configuration.Name;
        IsPostflop = configuration.PreflopOrPostflop == PreflopOrPostflop.Postflop;
        StreetLabel = IsPostflop ? "Postflop" : "Preflop";
        // Computed once here, so the text does not advance while the row stays alive.
        SavedSummary = DescribeSaved(configuration);

        if (configuration.SimLibrary is { } pack)
        {
            _tableSize = pack.TableSize;
            _packName = pack.Name ?? "";
            // Uses the sim whose Id equals the first entry of PokerSimIds; no match yields an
            // empty stack list.
            _stacks = pack.PokerSims.FirstOrDefault(sim => sim.Id == configuration.PokerSimIds.FirstOrDefault())?.StartingStacksInBb ?? [];
        }
    }

    public DrillConfiguration Configuration { get; }
    public ICommand ToggleCommand { get; }
    public ICommand EditCommand { get; }
    public ICommand DeleteCommand { get; }
    public string Name { get; }
    public string StreetLabel { get; }
    public bool IsPostflop { get; }
    public string SavedSummary { get; }

    public bool MatchesSearchTerm(string term)
    {
        // A colon marks a node-id query, and every other check is skipped.
        if (term.Contains(':'))
            return Configuration.ForcedNodeId.Contains(term, StringComparison.OrdinalIgnoreCase);
        if (Name.Contains(term, StringComparison.OrdinalIgnoreCase)
            || StreetLabel.Contains(term, StringComparison.OrdinalIgnoreCase)
            || _packName.Contains(term, StringComparison.OrdinalIgnoreCase)
            || Configuration.EndPoint.ToString().Contains(term, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        // The digit guard keeps a term like "2" from parsing as a numeric enum value. Reading
        // term[0] requires a non-empty term.
        if (!char.IsDigit(term[0]) && Enum.TryParse(term, ignoreCase: true, out AbsolutePosition position)
            && (position == Configuration.HeroPosition || position == Configuration.VillainPosition))
        {
            return true;
        }

        // Strips a trailing "bb" in any case, so "20BB" is parsed as 20.
        string amountText = term.EndsWith("bb", StringComparison.OrdinalIgnoreCase)
            ? term[..^2]
            : term;
        if (!float.TryParse(amountText, NumberStyles.Float, CultureInfo.InvariantCulture, out float amount))
            return false;

        float? tableSizeAmount = _tableSize is { } tableSize ? tableSize : null;
        // Table size must match exactly, while stacks allow a 0.01 tolerance, so "99.995" still
        // matches a 100 bb stack.
        return amount == tableSizeAmount
            || _stacks.Any(stack => Math.Abs(stack - amount) < 0.01);
    }

    private static string DescribeSaved(DrillConfiguration configuration)
    {
        string Plural(double value, string unit)
        {
            // Truncates but never shows zero, so 20 days gives 20/7 = 2.86, shown as "2 weeks".
            int count = Math.Max(1, (int)value);
            return $"{count} {unit}{(count == 1 ? "" : "s")}";
        }

        // A default value means unset, so UpdatedOn is used first and CreatedOn only as a
        // fallback.
        DateTime timestamp = configuration.UpdatedOn != default ? configuration.UpdatedOn : configuration.CreatedOn;
        if (timestamp == default)
            return "Saved";

        TimeSpan age = DateTime.UtcNow - timestamp.ToUniversalTime();
        return age.TotalMinutes < 1
            ? "Saved just now"
            : age.TotalHours < 1
                ? $"Saved {Plural(age.TotalMinutes, "minute")} ago"
                : (age.TotalDays < 1
                    ? $"Saved {Plural(age.TotalHours, "hour")} ago"
                    : age.TotalDays < 7
                        ? $"Saved {Plural(age.TotalDays, "day")} ago"
                        : age.TotalDays < 30
                            ? $"Saved {Plural(age.TotalDays / 7, "week")} ago"
                            : age.TotalDays < 365
                                ? $"Saved {Plural(age.TotalDays / 30, "month")} ago"
                                : $"Saved {Plural(age.TotalDays / 365, "year")} ago");
    }
}
