using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Poker.Enums;

namespace Belrirel.Ui.Features.Drills.Services;

/// <summary>
/// Converts drill hands between the finished game's history, the local row and the API shapes.
/// </summary>
public static class DrillHandHistoryMapper
{
    /// <summary>
    /// A new, unsynced local row for a finished hand, with one decision per hero action in play
    /// order.
    /// </summary>
    public static DrillHandHistory ToLocalEntity(DrillGameHistory history)
    {
        var handId = Guid.NewGuid();
        return new DrillHandHistory
        {
            Id = handId,
            SessionId = history.SessionId,
            SimLibraryId = history.SimLibraryId,
            PokerSimId = history.PokerSimId,
            DrillType = (DrillType)history.DrillType,
            HeroPosition = history.HeroPosition,
            StartingNodeId = history.StartingNodeId,
            // A hand still being played has no ending node yet: its last hero decision stands in.
            EndingNodeId = history.EndingNodeId is { Length: > 0 } endingNodeId ? endingNodeId
                : history.HeroActions.Count > 0 ? history.HeroActions[^1].NodeId : history.StartingNodeId,
            HeroCards = [.. history.HeroCards],
            Board = [.. history.Board],
            VillainCards = history.VillainCards is null ? null : [.. history.VillainCards],
            AvgAccuracy = history.AvgAccuracy,
            AvgEvDiff = history.AvgEvDiff,
            HandScore = history.HandScore,
            IsIncorrect = history.HeroActionIsIncorrect,
            Street = StreetOfBoard(history.Board.Count),
            PlayedAt = DateTime.UtcNow,
            IsSynced = false,
            Decisions = history.HeroActions.Select((action, index) => new DrillHandDecision
            {
                Id = Guid.NewGuid(),
                DrillHandHistoryId = handId,
                NodeId = action.NodeId,
                EvDiffBb = action.EvDiff,
                Accuracy = action.Accuracy,
                ActionRating = action.DecisionRating,
                HeroAction = action.HeroAction,
                SolverAction = action.SolverAction,
                IsIncorrect = action.IsIncorrect,
                IsFirstAttempt = action.IsFirstAttempt,
                PotSizeBb = action.DecisionMetrics?.PotSizeBb ?? 0,
                SolverFrequency = action.DecisionMetrics?.SolverFrequency ?? 0,
                DecisionOrder = index,
                Rng = action.DecisionMetrics?.RandomNumber ?? 0,
                BoardSnapshot = [.. action.BoardSnapshot]
            }).ToList()
        };
    }

    /// <summary>
    /// The upload shape of a local row; its local Id goes out as ClientHandId so the server's
    /// answer can be matched back to it.
    /// </summary>
    public static SubmitDrillHandRequest ToApiRequest(DrillHandHistory hand) => new()
    {
        ClientHandId = hand.Id,
        SessionId = hand.SessionId,
        SimLibraryId = hand.SimLibraryId,
        PokerSimId = hand.PokerSimId,
        DrillType = hand.DrillType,
        HeroPosition = hand.HeroPosition,
        StartingNodeId = hand.StartingNodeId,
        EndingNodeId = hand.EndingNodeId,
        HeroCards = [.. hand.HeroCards],
        Board = [.. hand.Board],
        VillainCards = hand.VillainCards is null ? null : [.. hand.VillainCards],
        AvgAccuracy = hand.AvgAccuracy,
        AvgEvDiff = hand.AvgEvDiff,
        HandScore = hand.HandScore,
        IsIncorrect = hand.IsIncorrect,
        Street = hand.Street,
        PlayedAt = hand.PlayedAt,
        Decisions = hand.Decisions.OrderBy(d => d.DecisionOrder).Select(d => new SubmitDrillHandDecisionRequest
        {
            NodeId = d.NodeId,
            EvDiffBb = d.EvDiffBb,
            Accuracy = d.Accuracy,
            ActionRating = d.ActionRating,
            HeroAction = d.HeroAction,
            SolverAction = d.SolverAction,
            IsIncorrect = d.IsIncorrect,
            IsFirstAttempt = d.IsFirstAttempt,
            PotSizeBb = d.PotSizeBb,
            SolverFrequency = d.SolverFrequency,
            DecisionOrder = d.DecisionOrder,
            Rng = d.Rng,
            BoardSnapshot = [.. d.BoardSnapshot]
        }).ToList()
    };

    /// <summary>
    /// A new local row for a hand first seen on the server. The server's Id becomes ServerHandId
    /// and the row gets its own local Id.
    /// </summary>
    public static DrillHandHistory FromApiModel(DrillHandHistory change)
    {
        var fresh = new DrillHandHistory { Id = Guid.NewGuid() };
        ApplyApiModel(fresh, change);
        return fresh;
    }

    /// <summary>
    /// Overwrites a local row with the server's copy. The row keeps its local Id, and its
    /// decisions are replaced by fresh copies of the server's.
    /// </summary>
    public static void ApplyApiModel(DrillHandHistory target, DrillHandHistory change)
    {
        target.ServerHandId = change.Id;
        target.ClientHandId = change.ClientHandId;
        target.SessionId = change.SessionId;
        target.SimLibraryId = change.SimLibraryId;
        target.PokerSimId = change.PokerSimId;
        target.DrillType = change.DrillType;
        target.StartingNodeId = change.StartingNodeId;
        target.EndingNodeId = change.EndingNodeId;
        target.HeroPosition = change.HeroPosition;
        target.HeroCards = [.. change.HeroCards];
        target.Board = [.. change.Board];
        target.VillainCards = change.VillainCards is null ? null : [.. change.VillainCards];
        target.AvgAccuracy = change.AvgAccuracy;
        target.AvgEvDiff = change.AvgEvDiff;
        target.HandScore = change.HandScore;
        target.IsIncorrect = change.IsIncorrect;
        target.Street = change.Street;
        target.PlayedAt = change.PlayedAt;
        target.CreatedOn = change.CreatedOn;
        target.UpdatedOn = change.UpdatedOn;
        target.IsDeleted = change.IsDeleted;
        target.IsSynced = true;
        target.Decisions = change.Decisions.Select(d => new DrillHandDecision
        {
            Id = Guid.NewGuid(),
            DrillHandHistoryId = target.Id,
            NodeId = d.NodeId,
            EvDiffBb = d.EvDiffBb,
            Accuracy = d.Accuracy,
            ActionRating = d.ActionRating,
            HeroAction = d.HeroAction,
            SolverAction = d.SolverAction,
            IsIncorrect = d.IsIncorrect,
            IsFirstAttempt = d.IsFirstAttempt,
            PotSizeBb = d.PotSizeBb,
            SolverFrequency = d.SolverFrequency,
            DecisionOrder = d.DecisionOrder,
            Rng = d.Rng,
            BoardSnapshot = [.. d.BoardSnapshot]
        }).ToList();
    }

    private static Street StreetOfBoard(int boardCount) => boardCount switch
    {
        0 => Street.Preflop,
        3 => Street.Flop,
        4 => Street.Turn,
        _ => Street.River
    };
}
