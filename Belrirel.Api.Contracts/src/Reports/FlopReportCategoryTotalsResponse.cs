/*
 * Returns equity, showdown equity and optional values for one report selection, all fixed by the
 * constructor. It is registered in BelrirelApiJsonContext, so its JSON uses camelCase web
 * defaults.
 */
using Belrirel.Api.Contracts.Common;
using Belrirel.Api.Contracts.Reports.Reports;
using Belrirel.Api.Contracts.Sims.Models;
using Belrirel.Core;
using Poker.Solvers.UniversalSolver.Lib.Features;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>
/// Response containing per-grid holecard values for the selected actual index.
/// </summary>

public sealed class FlopReportCategoryTotalsResponse(float equity, float showdownEquity, float? ev, float[]? hpEuchres) : ResponseBase
{
    public float Equity { get; } = equity;
    public float ShowdownEquity { get; } = showdownEquity;
    /// <summary>
    /// Nullable so a response can leave Ev or HpEuchres absent instead of sending zero.
    /// </summary>
    public float? Ev { get; } = ev;
    public float[]? HpEuchres { get; } = hpEuchres;
}
