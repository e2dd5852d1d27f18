/*
 * Holds the filter summary row and the filter preset records. A preset pairs a board filter state
 * with a hand filter state. It reports which of the two it sets, and it renders a multi-line
 * description from the criteria it holds. The built-in list has four presets, and each sets only
 * board criteria.
 */
using System.Collections.Generic;
using System.Linq;
using Belrirel.Ui.Features.Reports.Services;
using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Features.Reports.Filters;

public sealed record ReportFilterSummary(string Key, string Group, string Value, string? Tip = null);

/// <summary>
/// Готовый набор фильтров борда. Добавление = новая запись здесь.
/// </summary>
public sealed record ReportFilterPreset(
    string Id,
    string Label,
    ReportBoardFilterState Board,
    bool IsBuiltIn)
{
    /// <summary>
    /// Defaults to Empty. Presets built without an initializer, including every built-in one,
    /// therefore have HoldsHands false.
    /// </summary>
    public ReportHandFilterState Hands { get; init; } = ReportHandFilterState.Empty;

    /// <summary>Пресет задаёт фильтр борда.</summary>
    public bool HoldsBoard => !Board.IsEmpty;

    /// <summary>Описание пресета: по строке на каждый заданный критерий.</summary>
    public string Description
    {
        get
        {
            var lines = new List<string>();
            // Enum values are cast to int and used as indexes into the label arrays, in ascending
            // enum order. Ranks below are listed in descending order instead; for example, {11,
            // 10, 9} reads 11, 10, 9.
            Add(lines, "Pairing", Board.Pairing.OrderBy(v => v)
                .Select(v => ReportBoardTextureLabels.Pairing[(int)v]));
            Add(lines, "Tone", Board.Tone.OrderBy(v => v)
                .Select(v => ReportBoardTextureLabels.Tone[(int)v]));
            Add(lines, "High card", Board.HighCards.OrderByDescending(r => r).Select(ReportBoardTexture.RankLabel));
            Add(lines, "Mid card", Board.MidCards.OrderByDescending(r => r).Select(ReportBoardTexture.RankLabel));
            Add(lines, "Low card", Board.LowCards.OrderByDescending(r => r).Select(ReportBoardTexture.RankLabel));
            Add(lines, "Connectivity", Board.Connectivity.OrderBy(v => v)
                .Select(v => ReportBoardTextureLabels.Connectivity[(int)v]));

            Add(lines, "Made hand", Hands.Made.OrderBy(v => v).Select(ReportCategoryLabels.For));
            // The connector gets its own line, placed between the Made and Draw lines, only when
            // both groups are set.
            if (Hands.HasBothGroups) lines.Add(Hands.CombineWithOr ? "or" : "and");
            Add(lines, "Draw", Hands.Draw.OrderBy(v => v).Select(ReportCategoryLabels.For));
            // A preset with no criteria yields an empty string. The Monotone preset yields the
            // single Tone line.
            return string.Join("\n", lines);
        }
    }

    private static void Add(
        List<string> lines, string legend, IEnumerable<string> values)
    {
        var joined = string.Join(", ", values);
        // An empty criterion set joins to an empty string, so no line is added for it and no bare
        // legend appears.
        if (joined.Length > 0) lines.Add(legend + ": " + joined);
    }

    /// <summary>Пресет задаёт фильтр рук.</summary>
    public bool HoldsHands => !Hands.IsEmpty;

    /// <summary>
    /// Each built-in preset passes true for IsBuiltIn. "lowPaired" allows every rank from 9 down to
    /// 2 as its high card.
    /// </summary>
    public static IReadOnlyList<ReportFilterPreset> BuiltIn { get; } =
    [
        new("dryAceHigh", "Dry A-high", new ReportBoardFilterState
        {
            Pairing = new HashSet<ReportBoardPairing> { ReportBoardPairing.Unpaired },
            Tone = new HashSet<ReportBoardTone> { ReportBoardTone.Rainbow },
            HighCards = new HashSet<int> { 14 },
            Connectivity = new HashSet<ReportBoardConnectivity> { ReportBoardConnectivity.Disconnected },
        }, true),
        new("wetMiddling", "Wet middling", new ReportBoardFilterState
        {
            Pairing = new HashSet<ReportBoardPairing> { ReportBoardPairing.Unpaired },
            HighCards = new HashSet<int> { 11, 10, 9 },
            Connectivity = new HashSet<ReportBoardConnectivity> { ReportBoardConnectivity.Connected },
        }, true),
        new("lowPaired", "Low paired", new ReportBoardFilterState
        {
            Pairing = new HashSet<ReportBoardPairing> { ReportBoardPairing.Paired },
            HighCards = new HashSet<int> { 9, 8, 7, 6, 5, 4, 3, 2 },
        }, true),
        new("monotone", "Monotone", new ReportBoardFilterState
        {
            Tone = new HashSet<ReportBoardTone> { ReportBoardTone.Monotone },
        }, true),
    ];
}
