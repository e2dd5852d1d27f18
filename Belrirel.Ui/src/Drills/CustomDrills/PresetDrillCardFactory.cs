/*
 * Builds the fixed lists of preset drills for cash, MTT and spin formats. Each list method passes
 * a SimConfig, a title, hero and optional villain seats and a forced node id to CreatePresetCard.
 * CreatePresetCard derives the description and the preflop or postflop phase, then fills a
 * cloud-stored DrillConfiguration with recalculation turned off. The node id string is the only
 * input used to pick the phase, so its "FLOP" marker decides how each spot is classed.
 */
using Belrirel.Core.Drills;
using Belrirel.Core.Drills.Models;
using Belrirel.Core.Shared;
using Belrirel.Core.Shared.Models;
using Poker.Enums;
using System.Collections.Generic;

namespace Belrirel.Ui.Features.Drills.CustomDrills;
public static class PresetDrillCardFactory
{
    /// <summary>
    /// All but the 200bb 4bet spot use the 100bb low-rake sim; that spot passes a null villain, so
    /// its description names only the hero.
    /// </summary>
    public static List<PresetDrillCard> GetCashGameDrillCards()
    {
        return new List<PresetDrillCard>
        {
            CreatePresetCard(SimConfigs.CashLowRake100Bb, "Against Flop Cbet in Single Raised", AbsolutePosition.BB, AbsolutePosition.BTN, "r:0:f:f:f:b2500:f:c:FLOP:c:b350"),
            CreatePresetCard(SimConfigs.CashLowRake100Bb, "Cbetting Flop in 3bet Pot", AbsolutePosition.BB, AbsolutePosition.BTN, "r:0:f:f:f:b2500:f:b12500:c:FLOP"),
            CreatePresetCard(SimConfigs.CashLowRake200Bb, "(Deep) 4bet Spot in BB Against BTN Raise and SB 3bet", AbsolutePosition.BB, null, "r:0:f:f:f:b2500:b11000"),
            CreatePresetCard(SimConfigs.CashLowRake100Bb, "Delay Turn Cbet", AbsolutePosition.BTN, AbsolutePosition.BB, "r:0:f:f:f:b2500:f:c:FLOP:c:c:TURN:c"),
            CreatePresetCard(SimConfigs.CashLowRake100Bb, "Probe Turn Bet", AbsolutePosition.BB, AbsolutePosition.BTN, "r:0:f:f:f:b2500:f:b12500:c:FLOP:c:c:TURN"),
            CreatePresetCard(SimConfigs.CashLowRake100Bb, "Turn Continuation After Flop Check-Raise", AbsolutePosition.BB, AbsolutePosition.BTN, "r:0:f:f:f:b2500:f:c:FLOP:c:b350:b1027:c:TURN")
        };
    }

    /// <summary>
    /// Each MTT spot uses the sim for its stack depth, and both node ids contain FLOP, so both
    /// become postflop drills.
    /// </summary>
    public static List<PresetDrillCard> GetMttDrillCards()
    {
        return new List<PresetDrillCard>
        {
            CreatePresetCard(SimConfigs.Mtt20Bb, "Against Flop Cbet 20bbs Deep", AbsolutePosition.BB, AbsolutePosition.BTN, "r:0:f:f:f:f:f:b2000:f:c:FLOP:c:b275"),
            CreatePresetCard(SimConfigs.Mtt40Bb, "Against Flop Cbet 40bbs Deep", AbsolutePosition.BB, AbsolutePosition.BTN, "r:0:f:f:f:f:f:b2200:f:c:FLOP:c:b148"),
        };
    }

    /// <summary>
    /// Spin spots end at StreetEnd instead of the default HandEnd, and their node ids lack FLOP, so
    /// both are preflop drills.
    /// </summary>
    public static List<PresetDrillCard> GetSpinDrillCards()
    {
        return new List<PresetDrillCard>
        {
            CreatePresetCard(SimConfigs.Spin10Bb, "Preflop Against BTN Raise 10bbs Deep", AbsolutePosition.BB, AbsolutePosition.BTN, "r:0:b2000:f", DrillEndPoint.StreetEnd),
            CreatePresetCard(SimConfigs.Spin20Bb, "Preflop Against BTN Raise 20bbs Deep", AbsolutePosition.BB, AbsolutePosition.BTN, "r:0:b2000:f", DrillEndPoint.StreetEnd)
        };
    }

    /// <summary>
    /// villain is null for spots with no single opponent, and the description then names only the
    /// hero. endPoint defaults to HandEnd; the spin presets pass StreetEnd.
    /// </summary>
    public static PresetDrillCard CreatePresetCard(SimConfig simConfig, string title, AbsolutePosition hero, AbsolutePosition? villain, string nodeId, DrillEndPoint endPoint = DrillEndPoint.HandEnd)
    {
        // Enum values print by name, so hero BB with villain BTN gives "Hero (BB) vs Villain
        // (BTN)".
        string description = villain.HasValue
            ? $"Hero ({hero}) vs Villain ({villain.Value})"
            : $"Hero ({hero})";
        PreflopOrPostflop preflopPostflop = GetPreflopOrPostflop(nodeId);

        // Presets point at cloud storage with an empty preflop hand list and a default flop
        // filter. Turn and river recalculation is off both here and in the solver options. The
        // nested SolverOptions initializer sets members on the object the configuration already
        // holds rather than creating a new one.
        DrillConfiguration configuration = new()
        {
            Name = title,
            PreflopOrPostflop = preflopPostflop,
            SimStorageLocation = StorageLocation.Cloud,
            SimLibraryId = simConfig.LibraryId,
            PokerSimId = simConfig.SimId,
            ForcedNodeId = nodeId,
            HeroPosition = hero,
            VillainPosition = villain,
            EndPoint = endPoint,
            IsForcingRecalcTurns = false,
            IsForcingRecalcRivers = false,
            PreflopHands = new List<string>(),
            FlopFilter = new FlopFilter(),
            SolverOptions =
            {
                UseRecalcOnTurn = false,
                UseRecalcOnRiver = false,
                Threads = 0,
                AccuracyTurn = 0.5f,
                AccuracyRiver = 0.5f,
                GoSecondsTurn = -1,
                GoSecondsRiver = -1,
            }
        };

        return new PresetDrillCard(
            Name: title,
            Description: description,
            Configuration: configuration
        );
    }

    private static PreflopOrPostflop GetPreflopOrPostflop(string nodeId)
    {
        // The substring test is case-sensitive, so any id containing "FLOP", including ones that
        // go on to TURN, counts as postflop, while "r:0:b2000:f" is preflop.
        return nodeId.Contains("FLOP") ? PreflopOrPostflop.Postflop : PreflopOrPostflop.Preflop;
    }
}
