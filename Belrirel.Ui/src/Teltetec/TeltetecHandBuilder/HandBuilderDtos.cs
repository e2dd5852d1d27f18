using System.Collections.Generic;

using Poker.Enums;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

/// <summary>
/// Identifies the Poker Sim configuration a Teltetec hand will be generated against —
/// the canonical (pack, format, N-max) tuple.
/// </summary>
public sealed record TeltetecSimIdentity
{
    public required System.Guid PokerSimId { get; init; }

    public required string SimPackName { get; init; }

    public required string GameFormatName { get; init; }

    public required int TableSize { get; init; }
}

/// <summary>
/// The editable stake fields the user binds into. Sizing currencies:
/// <list type="bullet">
/// <item><c>StartingStacksInBb</c> is a <b>per-seat</b> list of stacks in big blinds.</item>
/// <item>Blinds/ante are in <b>chips</b>.</item>
/// </list>
/// </summary>
public sealed record TeltetecStakes
{
    public required StraddleType StraddleType { get; init; }

    /// <summary>
    /// Record equality compares this list by reference, not by contents, so two stakes holding
    /// equal stacks in separate list instances are unequal.
    /// </summary>
    public required IReadOnlyList<float> StartingStacksInBb { get; init; }

    public required float PreflopSbInChips { get; init; }

    public required float PreflopBbInChips { get; init; }

    /// <summary>
    /// Set independently of PreflopBbInChips, so the two big blinds may differ.
    /// </summary>
    public required float PostflopBbInChips { get; init; }

    /// <summary>
    /// Per-player ante charge in chips.
    /// </summary>
    public required float AnteInChips { get; init; }
}
