/*
 * Groups a solve's board, two float ranges, stack, pot and betting settings into one positional
 * record.
 */
using System;
using System.Collections.Generic;

namespace Belrirel.Core.Solving;

/// <summary>
/// Record equality compares the arrays and list by reference, not by their contents.
/// </summary>
public record OnDemandSolveInfo(
    Guid SimId, 
    string Board, 
    float[] IpRange, 
    float[] OopRange, 
    float EffectiveStack, 
    float StartingPot,
    bool IsFirstBetADonk,
    float MinPercentBetSizeDiff,
    List<OnDemandBettingConfiguration> BettingConfigurations);
