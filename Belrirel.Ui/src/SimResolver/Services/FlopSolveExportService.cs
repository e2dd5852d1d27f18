/*
 * Records for seat mapping and for submitting and tracking a turn/river solve. SolveSeats.For
 * turns seat names into table positions, falling back to a default pairing when the names don't
 * fit the table.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Poker;
using Poker.Enums;

namespace Belrirel.Ui.Features.SimResolver.Services;

public sealed record SolveSeats(AbsolutePosition Oop, AbsolutePosition Ip, (string Oop, string Ip)? PlayerNames)
{
    public const string OutOfPositionName = "OOP";
    public const string InPositionName = "IP";

    public static readonly IReadOnlyList<AbsolutePosition> HeadsUp = PokerHelper.GetAbsolutePositions(2);
    /// <summary>
    /// Both names must parse and appear in table; otherwise BB is placed out of position and SB in
    /// position, and the raw strings are kept in PlayerNames. For example, Oop "xyz" fails to
    /// parse, giving BB/SB with PlayerNames ("xyz", Ip).
    /// </summary>
    public static SolveSeats For(FlopSolveSeatsView seats, IReadOnlyList<AbsolutePosition> table) =>
        Enum.TryParse<AbsolutePosition>(seats.Oop, out var oop)
        && Enum.TryParse<AbsolutePosition>(seats.Ip, out var ip)
        && table.Contains(oop)
        && table.Contains(ip)
            ? new SolveSeats(oop, ip, null)
            : new SolveSeats(AbsolutePosition.BB, AbsolutePosition.SB, (seats.Oop, seats.Ip));
}

public sealed record TurnRiverSolveSubmitRequest(Guid? PokerSimId, Guid? FlopSolveId, Guid? TurnRiverSolveId, string NodeId, TurnRiverSolveConfig Config);

public sealed record TurnRiverSolveConfig
{
    public const int CurrentVersion = 1;

    /// <summary>
    /// Unless an initializer sets it, Version is CurrentVersion.
    /// </summary>
    public int Version { get; init; } = CurrentVersion;
    /// <summary>
    /// Marked non-null but given no value, so every creator must set Players in its initializer.
    /// </summary>
    public TurnRiverSolvePlayers Players { get; init; } = null!;
    public FlopSolveTreeOptions? Tree { get; init; }
    public FlopSolveRake? Rake { get; init; }
}

public sealed record TurnRiverSolvePlayers(TurnRiverSolvePlayerConfig Oop, TurnRiverSolvePlayerConfig Ip);

public sealed record TurnRiverSolvePlayerConfig(FlopSolveStreets Sizing, SolverIncentives Incentives);

public sealed record TurnRiverSolveView
{
    public Guid Id { get; init; }
    public string RootNodeId { get; init; } = "";
    public string Status { get; init; } = "";
    public int? PollAfterMs { get; init; }
    public string? Error { get; init; }
}
