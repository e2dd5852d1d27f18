/*
 * Opens cloud-hosted simulations and turns them into solver load inputs. Each Open method sets
 * DownloadingSimStatusChanged to true before calling ICloudSimService and back to false in a
 * finally block, so subscribers see the flag cleared even when the call returns an error or
 * throws. Service failures come back as ApiError results rather than exceptions. The preflop,
 * postflop and flop-listing methods handle only cloud storage and throw NotSupportedException
 * otherwise. Two static helpers build the SolverLoadInfo each load input carries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Poker;
using Poker.Enums;
using Poker.Solvers.LucFiles;
using Poker.Solvers.UniversalSolver;
using Serilog;

namespace Belrirel.Ui.Features.Shared.Services;

public class SimManager : ISimManager
{
    private readonly ICloudSimService _cloudSimService;
    private readonly ILogger _logger = Log.Logger.ForContext<SimManager>();

    public SimManager(ICloudSimService cloudSimService)
    {
        _cloudSimService = cloudSimService;
    }

    public event Action<bool>? DownloadingSimStatusChanged;

    /// <summary>
    /// Any exception from a subscriber is logged and swallowed, so a faulty handler cannot abort a
    /// download or, when raised from a finally block, replace the method's own result or exception.
    /// </summary>
    private void RaiseDownloadingSimStatusChanged(bool downloading)
    {
        try
        {
            DownloadingSimStatusChanged?.Invoke(downloading);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Subscriber to {Event} threw while handling downloading={Downloading}.",
                          nameof(DownloadingSimStatusChanged), downloading);
        }
    }

    /// <summary>
    /// Passes straight through to the cloud service; ConfigureAwait(false) keeps the continuation
    /// off the caller's synchronization context, as in every awaited call here.
    /// </summary>
    public async Task<Result<SimLibrary[], ApiError>> GetSimLibraries(CancellationToken token = default)
    {
        return await _cloudSimService.GetSimLibraries(token).ConfigureAwait(false);
    }

    public async Task<Result<SimLibrary[], ApiError>> GetLeaderboardSimLibraries(CancellationToken token = default)
    {
        return await _cloudSimService.GetLeaderboardSimLibraries(token).ConfigureAwait(false);
    }

    /// <summary>
    /// A non-cloud sim throws NotSupportedException without raising the download event at all.
    /// </summary>
    public async Task<Result<SolverLoadInput, ApiError>> OpenPreflopSim(PreflopSimInfo simInfo, BelrirelFeature? featureContext = null, CancellationToken token = default)
    {
        if (simInfo.StorageLocation == StorageLocation.Cloud)
        {
            RaiseDownloadingSimStatusChanged(true);
            try
            {
                var sourceResult = await _cloudSimService.OpenPreflopSource(simInfo.Id, token).ConfigureAwait(false);
                // Returning the ApiError directly relies on its implicit conversion to the result
                // type; the error passes through unchanged.
                if (sourceResult.IsError) return sourceResult.Error!;
                return new LucPreflopLoadInput(sourceResult.Value!, CreatePreflopLoadInfo(simInfo));
            }
            finally { RaiseDownloadingSimStatusChanged(false); }
        }

        throw new NotSupportedException();
    }

    public async Task<Result<SolverLoadInput, ApiError>> OpenPostflopSim(PostflopSimInfo simInfo, string? board, BelrirelFeature? featureContext = null, CancellationToken token = default)
    {
        if (simInfo.StorageLocation == StorageLocation.Cloud)
        {
            RaiseDownloadingSimStatusChanged(true);
            try
            {
                // The board check sits inside the try, so an empty or whitespace board still
                // raises true and then false before the ArgumentException reaches the caller.
                if (string.IsNullOrWhiteSpace(board))
                {
                    throw new ArgumentException("Postflop sims require a board", nameof(board));
                }

                var sourceResult = await _cloudSimService.OpenPostflopSource(simInfo.Id, board, featureContext, token).ConfigureAwait(false);
                if (sourceResult.IsError) return sourceResult.Error!;

                // "flop" is the lookup key for a plain postflop sim; recalcs use "turn" or "river"
                // from GetRecalcLookupKey instead.
                return new LucPostflopLoadInput(sourceResult.Value!, "flop", CreatePostflopLoadInfo(simInfo));
            }
            finally { RaiseDownloadingSimStatusChanged(false); }
        }

        throw new NotSupportedException();
    }

    /// <summary>
    /// Nothing is downloaded: for a cloud sim the flops come from PokerHelper.GenerateUniqueFlops,
    /// sorted by key text before being copied into the dictionary.
    /// </summary>
    public Dictionary<string, double> GetAvailableFlops(PostflopSimInfo simInfo)
    {
        if (simInfo.StorageLocation == StorageLocation.Cloud)
        {
            return PokerHelper
                   .GenerateUniqueFlops()
                   .OrderBy(f => string.Join("", f.Key))
                   .ToDictionary(f => f.Key, f => f.Value);
        }

        throw new NotSupportedException();
    }

    /// <summary>
    /// Unlike the preflop and postflop openers, this never checks StorageLocation and always goes
    /// to the cloud; onProgress is handed to the service unchanged.
    /// </summary>
    public async Task<Result<SolverLoadInput, ApiError>> OpenOnDemandRecalc(PostflopSimInfo simInfo, OnDemandSolveInfo solveInfo, Action<float>? onProgress = null, CancellationToken token = default)
    {
        RaiseDownloadingSimStatusChanged(true);
        try
        {
            // Every field is copied one-to-one, including each betting configuration; a property
            // added to the solve info reaches the request only if it is mapped here too.
            var request = new Belrirel.Api.Contracts.Sims.RecalcRequest
            {
                SimId = solveInfo.SimId,
                Board = solveInfo.Board,
                IpRange = solveInfo.IpRange,
                OopRange = solveInfo.OopRange,
                EffectiveStack = solveInfo.EffectiveStack,
                StartingPot = solveInfo.StartingPot,
                IsFirstBetADonk = solveInfo.IsFirstBetADonk,
                MinPercentBetSizeDiff = solveInfo.MinPercentBetSizeDiff,
                BettingConfigurations = solveInfo.BettingConfigurations.Select(bc => new Belrirel.Api.Contracts.Sims.RecalcBettingConfigurationDto
                {
                    SprRangeStart = bc.SprRangeStart,
                    SprRangeEnd = bc.SprRangeEnd,
                    AllinThresholdStartingStack = bc.AllinThresholdStartingStack,
                    AllinThresholdCurrentStack = bc.AllinThresholdCurrentStack,
                    AddAllinIfLessThanPercentOfPot = bc.AddAllinIfLessThanPercentOfPot,
                    IpAddAllinFlop = bc.IpAddAllinFlop, IpAddAllinTurn = bc.IpAddAllinTurn, IpAddAllinRiver = bc.IpAddAllinRiver,
                    OopAddAllinFlop = bc.OopAddAllinFlop, OopAddAllinTurn = bc.OopAddAllinTurn, OopAddAllinRiver = bc.OopAddAllinRiver,
                    IpFlopBetSizes = bc.IpFlopBetSizes, IpFlopRaiseSizes = bc.IpFlopRaiseSizes,
                    IpTurnBetSizes = bc.IpTurnBetSizes, IpTurnRaiseSizes = bc.IpTurnRaiseSizes,
                    IpRiverBetSizes = bc.IpRiverBetSizes, IpRiverRaiseSizes = bc.IpRiverRaiseSizes,
                    OopFlopBetSizes = bc.OopFlopBetSizes, OopFlopRaiseSizes = bc.OopFlopRaiseSizes, OopFlopDonkSizes = bc.OopFlopDonkSizes,
                    OopTurnBetSizes = bc.OopTurnBetSizes, OopTurnRaiseSizes = bc.OopTurnRaiseSizes, OopTurnDonkSizes = bc.OopTurnDonkSizes,
                    OopRiverBetSizes = bc.OopRiverBetSizes, OopRiverRaiseSizes = bc.OopRiverRaiseSizes, OopRiverDonkSizes = bc.OopRiverDonkSizes,
                    BettingCapFlop = bc.BettingCapFlop, BettingCapTurn = bc.BettingCapTurn, BettingCapRiver = bc.BettingCapRiver,
                }).ToList(),
            };

            var sourceResult = await _cloudSimService.SubmitRecalcAndOpenSource(request, onProgress, token).ConfigureAwait(false);
            if (sourceResult.IsError) return sourceResult.Error!;

            // The key comes from the card count of solveInfo.Board, for example a five-card board
            // gives "river"; any other count throws ArgumentException here, after the service call
            // has already returned.
            return new LucPostflopLoadInput(sourceResult.Value!,
                                            GetRecalcLookupKey(solveInfo.Board),
                                            CreatePostflopLoadInfo(simInfo));
        }
        finally { RaiseDownloadingSimStatusChanged(false); }
    }

    /// <summary>
    /// The river recalc also skips the storage check; its segment data is wrapped with no lookup
    /// key, unlike the other postflop inputs.
    /// </summary>
    public async Task<Result<SolverLoadInput, ApiError>> OpenRiverCloudRecalc(PostflopSimInfo simInfo, RiverSolveInfo riverSolveInfo, CancellationToken token = default)
    {
        RaiseDownloadingSimStatusChanged(true);
        try
        {
            var resourceResult = await _cloudSimService.GetRiverSolveData(riverSolveInfo, token).ConfigureAwait(false);
            if (resourceResult.IsError) return resourceResult.Error!;

            return new LucPostflopSegmentLoadInput(resourceResult.Value, CreatePostflopLoadInfo(simInfo));
        }
        finally { RaiseDownloadingSimStatusChanged(false); }
    }

    /// <summary>
    /// Differs from the postflop version in passing true as the third argument and in taking
    /// absolute positions for the whole table, which the straddle type can change.
    /// </summary>
    private static SolverLoadInfo CreatePreflopLoadInfo(PreflopSimInfo simInfo)
    {
        var absolutePositions = PokerHelper.GetAbsolutePositions(simInfo.TableSize, simInfo.StraddleType);
        return new SolverLoadInfo(simInfo.Id,
                                  simInfo.FileType,
                                  true,
                                  simInfo.TableSize,
                                  absolutePositions,
                                  simInfo.BigBlind);
    }

    private static SolverLoadInfo CreatePostflopLoadInfo(PostflopSimInfo simInfo)
    {
        // Only the players still active at the node reached by the preflop line are passed, not
        // every seat at the table.
        var allPositions = NodeId.GetActivePlayersAtNode(simInfo.PreflopLine, simInfo.TableSize, simInfo.StraddleType);

        return new SolverLoadInfo(simInfo.Id,
                                  simInfo.FileType,
                                  false,
                                  simInfo.TableSize,
                                  allPositions,
                                  simInfo.BigBlind);
    }

    /// <summary>
    /// A three-card flop board is rejected, so this can only be called with a turn or river board.
    /// </summary>
    private static string GetRecalcLookupKey(string board)
    {
        return PokerHelper.GetCardsFromString(board).Count switch
        {
            4 => "turn", // flop + turn card = 4 cards
            5 => "river", // flop + turn + river = 5 cards
            _ => throw new ArgumentException("On-demand recalcs must target turn or river boards.", nameof(board))
        };
    }
}
