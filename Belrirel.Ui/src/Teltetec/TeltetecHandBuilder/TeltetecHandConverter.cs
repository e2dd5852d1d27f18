using System.Collections.Generic;
using System.Linq;
using Belrirel.Api.Contracts.Teltetec.Models;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

internal static class TeltetecHandConverter
{
    /// <summary>
    /// The single ordering for authored decisions. Exports and any display of
    /// <see cref="TeltetecHandBuildSession.Decisions"/> must both go through this, never the
    /// raw collection — so what the creator sees is what the export section shows.
    /// </summary>
    public static IReadOnlyList<TeltetecDecision> OrderedDecisions(this TeltetecHandBuildSession session)
    {
        // Sorts by depth, counted as ':' separators: "r:0" is 1 and "r:0:c" is 2. OrderBy is
        // stable, so decisions at equal depth keep insertion order.
        return session.Decisions.OrderBy(d => d.NodeId.Count(c => c == ':')).ToList();
    }

    public static ToExportTeltetecHand ToExportTeltetecHand(this TeltetecHandBuildSession session)
    {
        var orderedDecisions = session.OrderedDecisions();

        // The end node is the correct action's node of the last decision.
        var lastExternalNodeId = orderedDecisions.LastOrDefault()?.CorrectNodeId;
        // A null or empty end node is treated the same way.
        if (string.IsNullOrEmpty(lastExternalNodeId)) // If there is no decision, the matchup stops right where it began
        {
            lastExternalNodeId = session.StartNodeId;
        }

        return new ToExportTeltetecHand
        {
            Name = session.Name,
            SimId = session.Identity.PokerSimId,
            StartingStacks = session.Stakes.StartingStacksInBb.ToList(),
            EndNodeId = NodeId.ConvertNodeIdToBbs(lastExternalNodeId, session.Stakes.PreflopBbInChips, session.Stakes.PostflopBbInChips),
            ExternalEndNodeId = lastExternalNodeId,
            // Blinds and ante are derived from the actual chip amounts, in big blinds.
            StraddleType = session.Stakes.StraddleType.ToString().ToLowerInvariant(),
            SbInChips = session.Stakes.PreflopSbInChips / session.Stakes.PreflopBbInChips,
            BbInChips = 1,
            AnteInChips = session.Stakes.AnteInChips / session.Stakes.PreflopBbInChips,

            HeroPosition = session.HeroPosition,
            HeroHand = session.HeroHand,

            HeroDecisions = [.. orderedDecisions.Select(d => PrepareTeltetecDecision(d, session))]
        };
    }

    private static ToExportTeltetecDecision PrepareTeltetecDecision(TeltetecDecision decision, TeltetecHandBuildSession session)
    {
        return new ToExportTeltetecDecision
        {
            NodeId =  NodeId.ConvertNodeIdToBbs(decision.NodeId, session.Stakes.PreflopBbInChips, session.Stakes.PostflopBbInChips),
            CorrectNodeId = NodeId.ConvertNodeIdToBbs(decision.CorrectNodeId, session.Stakes.PreflopBbInChips, session.Stakes.PostflopBbInChips),
            RandomNumber = decision.RandomNumber ?? 0,
            Intro = decision.Intro,
            QuickHit = decision.QuickHit,
            Explanation = decision.Explanation,

            ActionOptions = [.. decision.ActionOptions.Select(o => PrepareTeltetecActionOption(o, session))]
        };
    }

    private static ToExportTeltetecActionOption PrepareTeltetecActionOption(TeltetecActionOption option, TeltetecHandBuildSession session)
    {
        return new ToExportTeltetecActionOption
        {
            NodeId = NodeId.ConvertNodeIdToBbs(option.NodeId, session.Stakes.PreflopBbInChips, session.Stakes.PostflopBbInChips),
            ActionType = option.Action.Type,
            // The action's amount is in chips; it is exported in big blinds.
            AmountInBb = option.Action.Amount / option.Action.BbInChips,
            PercentOfPot = option.Action.PercentOfPot,
            RaiseMultiplierSize = 0,
            IsAllIn = option.Action.IsAllin,
            Frequency = option.Frequency
        };
    }
}
