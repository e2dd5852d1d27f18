using System;
using System.Collections.Generic;
using System.Linq;
using Belrirel.Api.Contracts.Reports;

namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>
/// One combo group's column of the hand-card grid: the aggregated node card for the hovered
/// combo group — equity plus each action's frequency and value.
/// </summary>
public sealed record ReportHandCard(
    string ComboGroup,
    IReadOnlyList<ReportHandCardAction> Actions,
    double? Equity)
{
    // Equity is stored as an unsigned 16-bit fraction (one step = 1/65535) and aggregates to one
    // reach-weighted average per combo group. Action values are stored in hundredths and are
    // reach-weighted per action before scaling back.
    private const double EquityScale = 1.5259021896696422e-05;
    private const double ChipScale = 0.01;

    public bool HasActions => Actions.Count > 0;

    /// <summary>The equity as a percentage string.</summary>
    public string EquityDisplay => ReportFormat.Percent(Equity);

    /// <summary>
    /// Aggregates <paramref name="comboGroup"/>'s sub-hands — the seat's reach distribution and
    /// equity over <paramref name="actions"/> — or null when the group has no reaching data. The
    /// actions are filled in only when the node actor is this seat.
    /// </summary>
    public static ReportHandCard? From(
        FlopReportDetailResponse detail,
        string comboGroup,
        IReadOnlyList<ReportAction> actions,
        bool forOop,
        bool actorIsOop,
        int chipsPerBigBlind)
    {
        var reach = forOop ? detail.ReachOop : detail.ReachIp;
        var equity = forOop ? detail.EqOopU16 : detail.EqIpU16;
        // Frequencies and values belong to the acting seat only. For the other seat only equity is
        // aggregated.
        var evsShown = forOop == actorIsOop;

        double mass = 0, equityMass = 0, equityWeight = 0;
        var frequency = new double[actions.Count];
        var ev = new double[actions.Count];
        var evMass = new double[actions.Count];
        // Stops at the shorter of ComboIndex and reach, so a shorter reach list truncates the
        // scan.
        for (var h = 0; h < detail.ComboIndex.Count && h < reach.Count; h++)
        {
            var combo = detail.ComboIndex[h];
            var mine = reach[h];
            // The unsigned cast rejects negative combo indices and those at or above 1326 in one
            // compare, before Groups is indexed. Hands outside the group or with no reach add
            // nothing.
            if ((uint)combo >= ReportCombos.Count || ReportCombos.Groups[combo] != comboGroup || mine <= 0)
            {
                continue;
            }
            mass += mine;
            // Equity has its own weight because a hand may reach without an equity bucket. Such a
            // hand counts toward mass but not toward the equity average.
            if (h < equity.Count && equity[h] is { } bucket)
            {
                equityMass += mine * bucket;
                equityWeight += mine;
            }
            if (!evsShown)
            {
                continue;
            }
            for (var a = 0; a < actions.Count; a++)
            {
                var dataIndex = actions[a].DataIndex;
                if (At(detail.Freq, dataIndex, h) is { } freq)
                {
                    // A missing frequency counts as zero, because frequency is divided by the
                    // whole reaching mass rather than by the hands that have a frequency.
                    frequency[a] += mine * freq;
                }
                if (At(detail.ActionEvCc, dataIndex, h) is { } amount)
                {
                    // EV is averaged only over hands that carry a value. An action with no values
                    // shows null rather than zero.
                    ev[a] += mine * amount;
                    evMass[a] += mine;
                }
            }
        }
        // No reaching hand in the group gives null rather than a card of zeros.
        if (mass <= 0)
        {
            return null;
        }
        // When values are hidden the list is empty, so HasActions is false.
        var rows = evsShown
            ? actions.Select((action, a) => new ReportHandCardAction(
                action.Label,
                action.Color,
                frequency[a] / mass,
                evMass[a] > 0 ? ev[a] / evMass[a] * ChipScale : null,
                chipsPerBigBlind)).ToList()
            : new List<ReportHandCardAction>();
        return new ReportHandCard(
            comboGroup,
            rows,
            equityWeight > 0 ? equityMass / equityWeight * EquityScale : null);
    }

    private static T? At<T>(List<List<T?>> columns, int column, int row) where T : struct
    {
        return column < 0 || column >= columns.Count || row >= columns[column].Count
            ? null
            : columns[column][row];
    }
}

/// <summary>One labelled stat on the hover card, with an optional color swatch.</summary>
public sealed record ReportHoverStat(string Label, string Value, Avalonia.Media.IBrush? Swatch = null);

/// <summary>
/// The card the table shows while the pointer rests on a chart point: the hovered row plus a few
/// stats. <see cref="IsActive"/> tells whether the row is in the current filter set.
/// </summary>
public sealed record ReportHoverCard(ReportRow Row, IReadOnlyList<ReportHoverStat> Stats, bool IsActive);

/// <summary>One color key for the chart.</summary>
/// <remarks>The brush is a solid brush derived from the color.</remarks>
public sealed record ReportLegendEntry(string Label, Avalonia.Media.Color Color)
{
    public Avalonia.Media.IBrush Brush { get; } = new Avalonia.Media.Immutable.ImmutableSolidColorBrush(Color);
}

/// <summary>Point-marker and legend colors for the report charts.</summary>
public static class ReportPointColors
{
    /// <summary>Facet palette, one color per slot.</summary>
    private static readonly Avalonia.Media.Color[] Facet =
    {
        Avalonia.Media.Color.Parse("#3987E5"),
        Avalonia.Media.Color.Parse("#D95926"),
        Avalonia.Media.Color.Parse("#199E70"),
    };

    /// <summary>The dimmed gray for filtered-out points.</summary>
    public static Avalonia.Media.Color Inactive { get; } = Avalonia.Media.Color.Parse("#5A5A77");

    /// <summary>A point's facet color, or null when no slicer is active — the series default stands.</summary>
    public static Avalonia.Media.Color? Resolve(ReportRow row, ReportColorBy colorBy)
    {
        if (colorBy == ReportColorBy.None || row.Texture is not { } texture)
        {
            return null;
        }
        var axis = colorBy switch
        {
            ReportColorBy.Tone => (int)texture.Tone,
            ReportColorBy.Pairing => (int)texture.Pairing,
            ReportColorBy.Connectivity => (int)texture.Connectivity,
            _ => -1,
        };
        // Slots past the palette wrap around. A fourth category reuses the first color. An
        // unmapped slicer gives null.
        return axis >= 0 ? Facet[axis % Facet.Length] : null;
    }

    /// <summary>The key for the active slicer, in slot order — empty when off.</summary>
    public static System.Collections.Generic.IReadOnlyList<ReportLegendEntry> Legend(ReportColorBy colorBy)
    {
        return colorBy switch
        {
            ReportColorBy.Tone => Entries(Filters.ReportBoardTextureLabels.Tone),
            ReportColorBy.Pairing => Entries(Filters.ReportBoardTextureLabels.Pairing),
            ReportColorBy.Connectivity => Entries(Filters.ReportBoardTextureLabels.Connectivity),
            _ => System.Array.Empty<ReportLegendEntry>(),
        };
    }

    private static System.Collections.Generic.IReadOnlyList<ReportLegendEntry> Entries(
        System.Collections.Generic.IReadOnlyList<string> labels)
    {
        // Uses the same index-modulo mapping as Resolve, so slot n has the same color in the
        // legend and on the points.
        return labels.Select((label, index) =>
            new ReportLegendEntry(label, Facet[index % Facet.Length])).ToList();
    }

    /// <summary>The dimmed entry.</summary>
    public static ReportLegendEntry InactiveLegendEntry { get; } = new("Inactive", Inactive);

    /// <summary>The filtered board set's line stroke.</summary>
    public static Avalonia.Media.Color Line { get; } = Avalonia.Media.Color.Parse("#D95FC4");

    /// <summary>The unfiltered board set's line stroke.</summary>
    public static Avalonia.Media.Color ReferenceLine { get; } = Avalonia.Media.Color.Parse("#3D9BFF");

    /// <summary>The two line series, distinguished by stroke.</summary>
    public static System.Collections.Generic.IReadOnlyList<ReportLegendEntry> LineLegend { get; } =
    [
        new ReportLegendEntry("Filtered boards", Line),
        new ReportLegendEntry("All boards", ReferenceLine),
    ];
}

/// <summary>
/// Reach-scaled point opacity: every point keeps at least the floor, the most-reached row in the
/// set is fully opaque, and an unreached row sits at the floor.
/// </summary>
public static class ReportPointOpacity
{
    /// <summary>The minimum point opacity — every board stays visible.</summary>
    public const double Floor = 0.2;

    /// <summary>One opacity per row, parallel to <paramref name="rows"/>, from within-set reach.</summary>
    /// <remarks>Scaled against the given set, so a different set re-bases every opacity.</remarks>
    public static System.Collections.Generic.IReadOnlyList<double> For(IReadOnlyList<ReportRow> rows)
    {
        // An empty set gives 0 here, and the result is then an empty list.
        var most = rows.Count > 0 ? rows.Max(row => row.Reach) : 0;
        return rows.Select(row =>
            most > 0 ? Floor + (1 - Floor) * row.Reach / most : 1).ToList();
    }
}
