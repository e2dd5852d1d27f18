/*
 * Drill kinds numbered 0 to 4 by order; the attribute silences the analyzer asking for Flags.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belrirel.Api.Contracts.Drills.Models;

[SuppressMessage("Design", "CA1027:Mark enums with FlagsAttribute", Justification = "")]
public enum DrillType
{
    Normal,
    QuickPlay,
    Leaderboard,
    PreflopTrainer,
    Custom,
}
