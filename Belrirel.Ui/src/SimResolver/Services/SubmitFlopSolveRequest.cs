using System;
using System.Collections.Generic;

namespace Belrirel.Ui.Features.SimResolver.Services;

/// <summary>
/// The request body for submitting a flop solve.
/// </summary>
public sealed record SubmitFlopSolveRequest(Guid IdempotencyKey, FlopSolveConfig Config);

/// <summary>The typed flop-solve inputs.</summary>
public sealed record FlopSolveConfig
{
    /// <summary>The input shape this mapper produces and accepts.</summary>
    public const int CurrentVersion = 1;

    /// <summary>Always <see cref="CurrentVersion"/> on a configuration built by this client.</summary>
    public int Version { get; init; } = CurrentVersion;
    /// <summary>
    /// Empty unless set. A rebuilt spot needs exactly three cards.
    /// </summary>
    public IReadOnlyList<string> Board { get; init; } = [];
    public double PotBb { get; init; }
    public double EffectiveStackBb { get; init; }
    /// <summary>
    /// Callers must set this. A configuration with null players is refused by TryCreateSetup.
    /// </summary>
    public FlopSolvePlayers Players { get; init; } = null!;
    /// <summary>Where the configuration was opened from. Null for a new spot.</summary>
    public FlopSolveSimOrigin? Sim { get; init; }
    public FlopSolveTreeOptions Tree { get; init; } = null!;
    public FlopSolveRake? Rake { get; init; }
}

/// <summary>
/// Sim id and deal node the solve was opened from.
/// </summary>
public sealed record FlopSolveSimOrigin(Guid PokerSimId, string NodeId);
