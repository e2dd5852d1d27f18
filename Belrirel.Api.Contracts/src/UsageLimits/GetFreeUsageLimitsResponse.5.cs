/*
 * Daily limit status for a free account: one optional ActionLimit per tracked action, a
 * training-plan flag, and the time the counters reset. Each limit is nullable, so any action can
 * be left out.
 */
using System;

namespace Belrirel.Api.Contracts.UsageLimits;

/// <summary>
/// Response for getting daily usage limits status
/// </summary>
public class GetFreeUsageLimitsResponse
{
    public ActionLimit? HandsPlayed { get; set; }
    public ActionLimit? Textures { get; set; }
    public ActionLimit? FlopAnalysis { get; set; }
    public ActionLimit? AdvancedHandsPlayed { get; set; }
    public ActionLimit? SimsSeen { get; set; }
    public ActionLimit? SimSearches { get; set; }
    public ActionLimit? PreflopSimAnalysis { get; set; }
    public ActionLimit? ContractsAppApiSignIns { get; set; }
    public bool TrainingPlanAvailable { get; set; }
    public DateTime ResetsAt { get; set; }
}
