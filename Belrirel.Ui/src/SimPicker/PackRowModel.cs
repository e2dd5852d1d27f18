using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Core.Sims.Models;
using System;
using System.Collections.Generic;

namespace Belrirel.Ui.Features.SimPicker;

public sealed partial class PackRowModel : ObservableObject
{
    /// <summary>
    /// The linked notification lets the preview row show or hide as soon as the selection toggles.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsDescriptionVisible))]
    private bool _isSelected;

    public PackRowModel(SimLibrary library)
    {
        Library = library;
        Title = library.Name;
        Coverage = PackLabels.Coverage(library);
        // Whitespace-only text becomes null, which keeps the preview row hidden.
        Description = string.IsNullOrWhiteSpace(library.Description)
            ? null
            : library.Description.Trim();

        // Distinct solved stack depths across the pack, ascending.
        IEnumerable<string> stacks = library.PokerSims
            .Select(sim => sim.BiggestStack)
            .Distinct()
            .OrderBy(stack => stack)
            .Select(stack => $"{stack:0.##}");
        // Stacks are sorted as numbers before formatting, so stacks 100, 12.5, 40, 100 give
        // "12.5/40/100".
        string stackText = string.Join('/', stacks);

        string[] metaParts = new[]
        {
            library.PreflopSizeConfigName,
            stackText.Length > 0 ? stackText + "bb" : "",
        };
        // Empty or null parts are dropped so no stray separator shows: "Std · 40/100bb", or just
        // "40/100bb" when the config name is blank.
        Meta = string.Join(" · ", metaParts.Where(part => !string.IsNullOrWhiteSpace(part)));
    }

    public SimLibrary Library { get; }
    public string Title { get; }
    public string Meta { get; }

    /// <summary>Flop depth coverage, derived from the wrapped pack's own contents rather than
    /// carried as data: see <see cref="PackLabels.Coverage(SimLibrary)"/>.</summary>
    public PackCoverage Coverage { get; }

    public bool IsPreflopOnly => Coverage == PackCoverage.PreflopOnly;

    /// <summary><see cref="Coverage"/> as the short trailing token ("All flops" / "Preflop only"):
    /// see <see cref="PackLabels.Coverage(PackCoverage)"/>.</summary>
    public string CoverageText => PackLabels.Coverage(Coverage);

    /// <summary>The pack's description text, for the selected-pack preview row. Null when the pack
    /// carries none.</summary>
    public string? Description { get; }

    /// <summary>Whether the preview row below this row should render.</summary>
    public bool IsDescriptionVisible => IsSelected && Description != null;
}
