/*
 * Defines immutable record shapes for flop solves as the UI sees them: a solve's identity, label,
 * status, board, pot and stack sizes in big blinds, seats, accuracy target, timing, progress and
 * optional result or error. It also defines a list wrapper and a request carrying a new label.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Belrirel.Api.Contracts;

namespace Belrirel.Ui.Features.SimResolver.Services;

public sealed record UpdateFlopSolveRequest(string Label);

public sealed record FlopSolveSeatsView(string Oop, string Ip);

public sealed record FlopSolveView
{
    public Guid Id { get; init; }
    public string Label { get; init; } = "";
    public string Status { get; init; } = "";
    public string RootNodeId { get; init; } = "";
    /// <summary>
    /// Board defaults to an empty array rather than null, so it can be enumerated without a null
    /// check.
    /// </summary>
    public IReadOnlyList<string> Board { get; init; } = Array.Empty<string>();
    public double PotBb { get; init; }
    public double EffectiveStackBb { get; init; }
    /// <summary>
    /// Seats default to BB out of position and BTN in position when no value is set.
    /// </summary>
    public FlopSolveSeatsView Seats { get; init; } = new("BB", "BTN");
    /// <summary>
    /// Target and Progress are declared non-nullable but start as null unless an initializer sets
    /// them.
    /// </summary>
    public FlopSolveTargetView Target { get; init; } = null!;
    public DateTimeOffset CreatedAt { get; init; }
    public DateTimeOffset? StartedAt { get; init; }
    public FlopSolveProgressView Progress { get; init; } = null!;
    public FlopSolveResultView? Result { get; init; }
    public FlopSolveErrorView? Error { get; init; }
    public int? PollAfterMs { get; init; }
}

public sealed record FlopSolveListResponse
{
    public IReadOnlyList<FlopSolveView> Items { get; init; } = Array.Empty<FlopSolveView>();
}

public sealed record FlopSolveTargetView(double AccuracyPctPot);

public sealed record FlopSolveProgressView
{
    public string Phase { get; init; } = "";
    public double? ExploitabilityPct { get; init; }
    public double? ElapsedSeconds { get; init; }
    public bool LiveStrategy { get; init; }
}

/// <summary>
/// StopReason is optional and stays null when omitted at construction.
/// </summary>
public sealed record FlopSolveResultView(double FinalExploitabilityPct, string? StopReason = null);
