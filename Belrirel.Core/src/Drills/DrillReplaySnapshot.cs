/*
 * Holds the replay state of a drill hand: seat map, street, who acts next, the actions taken so
 * far, the sims that match the line and the options open to the actor. Every setter is private, so
 * only this class's own code changes that state. BuildInitial gives the preflop starting point
 * from a game configuration by ordering the seats around the hero, sizing the opening options and
 * reading the hero's stack. DrillActionValidator reads MatchingSims and AvailableActions from a
 * snapshot to accept or reject a proposed action.
 */
using Poker.Enums;
using Poker.Extensions;
using System;
using System.Collections.Generic;
using static Poker.Enums.AbsolutePosition;
using static Poker.Enums.StreetName;
using static Poker.Enums.TableSize;

namespace Belrirel.Core.Drills;

public sealed partial class DrillReplaySnapshot
{
    public int Version { get; } = DrillGameConstants.Version;

    public DrillSeatMap? SeatMap { get; private set; }

    public StreetName CurrentStreetName { get; private set; }
    public DrillStreetCode CurrentStreetCode { get; private set; }
    public DrillLineCode SharedLineCode { get; private set; } = DrillLineCode.Empty;
    public int? CurrentActorSeatIndex { get; private set; }
    public List<DrillActionRecord> CurrentHandActions { get; private set; } = [];
    /// <summary>
    /// Has no initializer, so it stays null until set; BuildInitial sets it to an empty list, which
    /// ValidateAction treats as grounds to reject any action.
    /// </summary>
    public List<DrillMatchingSim> MatchingSims { get; private set; }
    public int MatchingSimsReturnedCount { get; private set; }
    public bool WasMatchingSimsTruncated { get; private set; }
    public bool IsActionOpen { get; private set; } = true;
    public List<DrillActionOption> AvailableActions { get; private set; }
    public decimal? AvailableActionsHeroStackRemainingInBb { get; private set; }
    public DrillPostflopActionState? PostflopActionState { get; private set; }

    /// <summary>
    /// Builds the preflop starting state with no actions taken, no matching sims, action open and
    /// UTG to act.
    /// </summary>
    public static DrillReplaySnapshot BuildInitial(DrillGameConfiguration configuration)
    {
        // The seat map is built first because the current actor is then looked up in it by
        // position.
        var seatMap = DrillSeatMap.BuildTableOrder(
            tableSize: configuration.Rules.TableSize,
            heroPosition: configuration.Rules.DrillHeroPosition
        );

        // The opening options are sized against the unopened pot that the rules give for a first
        // raise.
        var openingAvailableActions = BuildAvailableActions(
            openingSeatNumber: 0,
            heroPosition: configuration.Rules.DrillHeroPosition,
            firstRaisePotInBb: DrillAvailableActionCalculator.CalculateUnopenedFirstRaisePotInBb(configuration.Rules)
        );

        // For the hero's remaining stack, a hero position that converts to a postflop position
        // uses that position's integer value as the index into StartingStacksInBb; any other
        // position reads index 0. With the default stacks of 50 each, the result is 50 either way.
        return new DrillReplaySnapshot
        {
            SeatMap = seatMap,
            CurrentStreetName = StreetName.Preflop,
            CurrentStreetCode = DrillStreetCode.Preflop,
            SharedLineCode = DrillLineCode.Empty,
            CurrentActorSeatIndex = seatMap.SeatNumberForPosition(AbsolutePosition.UTG),
            CurrentHandActions = [],
            MatchingSims = [],
            MatchingSimsReturnedCount = 0,
            WasMatchingSimsTruncated = false,
            IsActionOpen = true,
            AvailableActions = openingAvailableActions,
            AvailableActionsHeroStackRemainingInBb = configuration.Rules.DrillHeroPosition.ToPostflopAbsolutePosition() is PostflopAbsolutePosition postflopHeroPosition
                ? (decimal)configuration.Rules.StartingStacksInBb[(int)postflopHeroPosition]
                : (decimal)configuration.Rules.StartingStacksInBb[0],
            PostflopActionState = null
        };
    }
}
