using System.Text.Json;

namespace Belrirel.Ui.Features.Reports.Services;

/// <summary>
/// The hand categories a report query is restricted to.
/// </summary>
/// <remarks>
/// <para>
/// Within one axis, a hand matching any one of the requested categories is included; made and draw categories combine with each other per
/// <see cref="Combine"/>.
/// </para>
/// <para>
/// <see cref="Combos"/> is a separate axis: concrete starting-hand combo ids.
/// </para>
/// <para>
/// An empty selection (all lists null or empty) means "no filter".
/// </para>
/// </remarks>
public sealed record ReportHandSelection
{
    /// <summary>Made-hand categories to restrict to, or null for no restriction on that axis.</summary>
    public IReadOnlyList<ReportMadeCategory>? Made { get; init; }

    /// <summary>Draw categories to restrict to, or null for no restriction on that axis.</summary>
    public IReadOnlyList<ReportDrawCategory>? Draw { get; init; }

    /// <summary>Concrete starting-hand combo ids to restrict to, or null for no per-hand restriction.</summary>
    public IReadOnlyList<int>? Combos { get; init; }

    /// <summary>How this selection's made and draw axes combine against each other.</summary>
    public ReportSelectionCombine Combine { get; init; }

    /// <summary>True when neither restricts anything.</summary>
    public bool IsEmpty => (Made is null || Made.Count == 0) && (Draw is null || Draw.Count == 0) && (Combos is null || Combos.Count == 0);

    /// <summary>True when both made and draw categories are set, i.e. <see cref="Combine"/> actually has something to combine - see <see cref="ReportService"/>.</summary>
    internal bool CombinesCategories => Made is { Count: > 0 } && Draw is { Count: > 0 };

    /// <summary>A selection over made-hand categories alone; unions when several are given.</summary>
    public static ReportHandSelection ForMade (params ReportMadeCategory[] made) => new() { Made = made.ToList() };

    /// <summary>A selection over draw categories alone; unions when several are given.</summary>
    public static ReportHandSelection ForDraw (params ReportDrawCategory[] draw) => new() { Draw = draw.ToList() };

    /// <summary>A combined made+draw selection. Unions when multiple categories are given on a given axis.</summary>
    public static ReportHandSelection ForCategories (
        IEnumerable<ReportMadeCategory> made,
        IEnumerable<ReportDrawCategory> draw,
        ReportSelectionCombine combine = ReportSelectionCombine.And) =>
        new() { Made = made.ToList(), Draw = draw.ToList(), Combine = combine };

    /// <summary>A selection over concrete starting-hand combo ids alone.</summary>
    public static ReportHandSelection ForCombos (IEnumerable<int> combos) => new() { Combos = combos.ToList() };
}
