using System;
using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Sims.Models;

namespace Belrirel.Api.Contracts.Sims;

/// <summary>
/// Represents a progress event for simulation recalculation requests.
/// Used by the MudBlazor application's SignalR client to track real-time solving progress.
/// </summary>
[JsonPolymorphic(TypeDiscriminatorPropertyName = "$event")]
[JsonDerivedType(typeof(StartedEvent), typeDiscriminator: nameof(StartedEvent))]
[JsonDerivedType(typeof(ProgressEvent), typeDiscriminator: nameof(ProgressEvent))]
[JsonDerivedType(typeof(CompletedEvent), typeDiscriminator: nameof(CompletedEvent))]
[JsonDerivedType(typeof(ErrorEvent), typeDiscriminator: nameof(ErrorEvent))]
public abstract record RecalcProgressEvent;

/// <summary>
/// Sent when the solver has been initialized and equity computation has begun.
/// </summary>
/// <param name="SimId">The unique identifier of the simulation being computed.</param>
/// <param name="DateCreatedUtc">The UTC timestamp when the computation started.</param>
/// <param name="NumCores">The number of CPU cores available for computation.</param>
/// <param name="NumThreads">The number of threads being used for parallel processing.</param>
/// <param name="NumIterations">The total number of iterations to perform (-1 if unlimited).</param>
/// <param name="InitialGranularity">The initial granularity level for the algorithm.</param>
/// <param name="Granularity">The current granularity level being used.</param>
/// <param name="BetaCounts">Count of nodes with "beta" (strong) solutions.</param>
/// <param name="TotalNodes">Total number of nodes to compute.</param>
/// <param name="NumFrozen">Number of frozen (completed) nodes.</param>
/// <param name="TimestampWithinIterationUtc">UTC timestamp when the current iteration started.</param>
/// <param name="OverallStartTimeUtc">UTC timestamp when the overall computation started.</param>
/// <param name="LastCompletedIterationTimeSeconds">
/// The time in seconds for the last completed iteration; zero until the first iteration completes.
/// </param>
/// <param name="BaselineExploitability">The initial exploitability estimate before optimization.</param>
/// <param name="IpBaselineMseComparitor">Baseline mean squared error comparison for the in-position player.</param>
/// <param name="OopBaselineMseComparitor">Baseline mean squared error comparison for the out-of-position player.</param>
/// <param name="SessionIpMseComparitor">Mean squared error comparison for the in-position player in the current session.</param>
/// <param name="SessionOopMseComparitor">Mean squared error comparison for the out-of-position player in the current session.</param>
/// <param name="StrategyOverview">
/// High-level textual overview of the solving strategy being used (optional).
/// </param>
public record StartedEvent(
    Guid SimId,
    DateTime DateCreatedUtc,
    int NumCores,
    int NumThreads,
    int NumIterations,
    int InitialGranularity,
    int Granularity,
    int BetaCounts,
    int TotalNodes,
    int NumFrozen,
    DateTime TimestampWithinIterationUtc,
    DateTime OverallStartTimeUtc,
    double LastCompletedIterationTimeSeconds,
    double BaselineExploitability,
    double IpBaselineMseComparitor,
    double OopBaselineMseComparitor,
    double SessionIpMseComparitor,
    double SessionOopMseComparitor,
    string? StrategyOverview
) : RecalcProgressEvent;

/// <summary>
/// Sent periodically during computation to report solving progress.
/// Provides information about strategy solving baseline and progress metrics.
/// </summary>
/// <param name="StrategySolveBaseline">
/// Initial baseline solve information for changes between current range data against the originally previously solved strategy (optional).
/// Contains details about the starting point before any optimization.
/// </param>
/// <param name="StrategySolveProgress">
/// Current progress solve information for changes between current range data against the originally previously solved strategy (optional).
/// Contains details about how close the current strategy is to convergence.
/// </param>
public record ProgressEvent(StrategySolveInfo? StrategySolveBaseline, StrategySolveInfo? StrategySolveProgress) : RecalcProgressEvent;

/// <summary>
/// Sent once computation finishes successfully.
/// Provides the final game tree structure and strategy solve information relative to the previously solved strategy.
/// </summary>
/// <param name="GameTree">
/// The final computed game tree structure relative to the previously solved strategy (optional).
/// Contains the complete solved decision tree with optimized strategies.
/// </param>
public record CompletedEvent(GameTreeView? GameTree) : RecalcProgressEvent;

/// <summary>
/// Sent when an error occurs during computation.
/// </summary>
/// <param name="StatusCode">HTTP-style status code (optional).</param>
/// <param name="Code">Business-specific string code (optional).</param>
/// <param name="Message">Human-readable error description.</param>
/// <param name="TraceId">Optional diagnostic identifier for support correlation.</param>
/// <param name="SupportToken">
/// Short-lived signed token suitable for paid-user support requests.
/// Absent for free users.
/// </param>
/// <param name="IncompatibleRangeLength">
/// Non-zero only for USS082 (unexpected range/node length) so the client can display actual solver lengths.
/// </param>
/// <param name="ClassificationStatusCode">HTTP-style status code (optional) of the underlying failure if classified.</param>
/// <param name="ClassificationCode">Business-specific code of the underlying failure if classified.</param>
/// <param name="JudgingError">Judging-specific error payload returned for surfaced judging failures.</param>
/// <param name="Retryable">
/// Clienting retry policy: whether the request is safe to retry against a different API server instance.
/// </param>
public record ErrorEvent(
    int? StatusCode,
    string? Code,
    string? Message,
    string? TraceId = null,
    string? SupportToken = null,
    int IncompatibleRangeLength = 0,
    int? ClassificationStatusCode = null,
    string? ClassificationCode = null,
    string? JudgingError = null,
    bool Retryable = false
) : RecalcProgressEvent;
