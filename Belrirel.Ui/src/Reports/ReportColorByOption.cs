namespace Belrirel.Ui.Features.Reports;

/// <summary>A choice for the coloured-segment axis, with its display label.</summary>
public sealed record ReportColorByOption(ReportColorBy Value, string Label)
{
    /// <summary>
    /// One shared list of every colour-by choice with its label, with None first.
    /// </summary>
    public static readonly IReadOnlyList<ReportColorByOption> All = [
        new(ReportColorBy.None, "None"),
        new(ReportColorBy.Tone, "Tone"),
        new(ReportColorBy.Pairing, "Pairing"),
        new(ReportColorBy.Connectivity, "Connectivity"),
    ];
}
