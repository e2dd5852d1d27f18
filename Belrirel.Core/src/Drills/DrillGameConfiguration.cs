/*
 * Checks a proposed drill action against the current replay snapshot, and defines the
 * configuration types that supply the limits for that check. ValidateAction reads the limits from
 * DrillGameConfiguration, tests the snapshot's size, then looks for a matching legal action. The
 * rules and limits are held separately, and each is stamped with the shared version constant.
 */
using Belrirel.Core.Results;
using Poker;
using Poker.Enums;
using Poker.Extensions;
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text.Json.Serialization;

namespace Belrirel.Core.Drills;

public static class DrillActionValidator
{
    /// <summary>
    /// Checks run in order and the first failing one decides; both outcomes come from Success_*
    /// factories, so validity is carried by which factory is called.
    /// </summary>
    public static DrillActionValidationResult  ValidateAction(DrillGameConfiguration  gameConfiguration, DrillReplaySnapshot currentSnapshot, DrillActionRecord actionToApply)
    {
        if (currentSnapshot.MatchingSims.Count == 0)
        {
            return DrillActionValidationResult.Success_Invalid();
        }
        else if (currentSnapshot.MatchingSims.Count > gameConfiguration.Limits.MaxMatchingSims)
        {
            return DrillActionValidationResult.Success_Invalid();
        }
        else if (currentSnapshot.AvailableActions.Count > gameConfiguration.Limits.MaxLegalActions)
        {
            return DrillActionValidationResult.Success_Invalid();
        }
        else if (!DoesCurrentSnapshotContainAction(currentSnapshot, actionToApply))
        {
            return DrillActionValidationResult.Success_Invalid();
        }
        else
        {
            return DrillActionValidationResult.Success_Valid();
        }
    }

    private static bool DoesCurrentSnapshotContainAction(DrillReplaySnapshot currentSnapshot, DrillActionRecord actionToApply)
    {
        // A null result means no available action matched on all three of seat, type and sizing.
        var legalAction = currentSnapshot.AvailableActions.Find(action =>
            action.ActorSeat == actionToApply.ActorSeat
            && action.ActionType == actionToApply.ActionType
            && RawSizingMatches(action.Sizing, actionToApply.Sizing)
        );

        return legalAction != null;
    }

    /// <summary>
    /// Sizing modes must agree first; for example, free-format "POT" matches "pot", while other
    /// modes need equal Amount with no tolerance.
    /// </summary>
    private static bool RawSizingMatches(DrillActionSizing left, DrillActionSizing right)
    {
        if (left.SizingMode != right.SizingMode)
        {
            return false;
        }

        if (left.SizingMode == DrillActionSizingMode.FreeFormat)
        {
            return string.Equals(
                left.RawValue,
                right.RawValue,
                StringComparison.OrdinalIgnoreCase
            );
        }

        return left.Amount == right.Amount;
    }
}

public sealed class DrillGameConfiguration
{
    public int Version { get; } = DrillGameConstants.Version;

    public DrillGameRules Rules { get; }
    public DrillGameLimits Limits { get; }

    public DrillGameConfiguration(
        DrillGameRules rules,
        DrillGameLimits limits
        )
    {
        Rules = rules;
        Limits = limits;
    }

    /// <summary>
    /// Hard-wired to false and left out of JSON.
    /// </summary>
    [JsonIgnore]
    public bool IsPreflopOnly => false;
}

public sealed class DrillGameRules
{
    public int Version { get; } = DrillGameConstants.Version;

    public int TableSize { get; set; } = 6;

    public float Ante { get; set; } = 0;
    public float SmallBlind { get; set; } = 1f;
    public float BigBlind { get; set; } = 2f;

    public float RakePercent { get; set; } = 0f;
    public float RakeCap { get; set; } = 0f;
    /// <summary>
    /// ValidateAction reads Limits.MaxMatchingSims, not this value.
    /// </summary>
    public int MaxMatchingSims { get; set; }

    public AbsolutePosition DrillHeroPosition { get; set; }

    public StraddleType StraddleType { get; set; } = StraddleType.None;

    /// <summary>
    /// Six default stacks of 50 bb line up with the default TableSize of 6.
    /// </summary>
    public List<float> StartingStacksInBb { get; set; } = [50, 50, 50, 50, 50, 50];

    /// <summary>
    /// The default six-entry list gives true; a single entry gives false.
    /// </summary>
    [JsonIgnore]
    public bool UsesPerPlayerStartingStacks => StartingStacksInBb.Count > 1;
}

public sealed class DrillGameLimits
{
    public int Version { get; } = DrillGameConstants.Version;

    /// <summary>
    /// The comparisons are strictly greater-than, so a count of exactly 50000 sims or 50 actions
    /// still passes.
    /// </summary>
    public int MaxMatchingSims { get; set; } = 50000;
    public int MaxLegalActions { get; set; } = 50;
}

public static class DrillGameConstants
{
    /// <summary>
    /// All three getter-only Version properties copy this value when their object is constructed.
    /// </summary>
    public static readonly int Version = 1;
}
