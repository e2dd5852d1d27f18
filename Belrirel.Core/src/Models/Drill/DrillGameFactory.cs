/*
 * Produces drill games in the background and hands them to a consumer one at a time through a
 * bounded channel. LoadGames creates the channel and starts a task that runs LoadGamesAsync. That
 * loop builds a configuration, creates and starts a game, and writes it to the channel, blocking
 * while the channel is full. GetNextGameAsync reads from the same channel. LoadGames must run
 * first, because both other methods throw until the channel exists.
 */
using System.Threading.Channels;
using Belrirel.Core.Utilities;
using Belrirel.Core.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;

namespace Belrirel.Core.Models.Drill;

public class DrillGameFactory(SimManagerFactory simManagerFactory, IDbContextFactory<BelrirelDbContext> dbContextFactory, ILogger<DrillGameFactory> logger)
{
    /// <summary>
    /// Created by LoadGames and shared by the producer loop and GetNextGameAsync; null until
    /// LoadGames runs.
    /// </summary>
    private Channel<DrillGame>? _gameChannel;
    private readonly Guid _factoryId = Guid.NewGuid();
    
    /// <summary>
    /// Counts leaderboard games only; it drives the sim pack rotation every fifth game.
    /// </summary>
    private int _drillGameCount;
    /// <summary>
    /// Holds the sim pack chosen at the last rotation so the following four leaderboard games reuse
    /// it.
    /// </summary>
    private Guid _lastDrillSimPackId = Guid.Empty;
    
    public void LoadGames(DrillConfiguration drillConfig, BelrirelSolverOptions solverOptions, IDictionary<string, double>? boards, DrillType drillType, int maxGames, CancellationToken cancellationToken)
    {
        maxGames = 1;
        // With a capacity of one, the producer keeps at most one finished game queued and starts
        // building the next only once space frees up.
        _gameChannel = Channel.CreateBounded<DrillGame>(maxGames);
        
        // The completion calls below act on the channel created in this call, captured in a local.
        var channel = _gameChannel;
        Task.Run(async () =>
        {
            try
            {
                // ToDictionary gives the producer its own copy of the boards, so later changes to
                // the caller's dictionary do not reach it.
                await LoadGamesAsync(drillConfig, solverOptions, boards?.ToDictionary(), drillType, cancellationToken);
                // Completing the writer lets GetNextGameAsync return null instead of waiting
                // forever once the loop ends.
                channel.Writer.TryComplete();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Game production failed for {FactoryId}", _factoryId);
                // Completing with the exception closes the channel, so the reader also stops
                // rather than hanging.
                channel.Writer.TryComplete(ex);
            }
        }, cancellationToken);
    }
    
    private async Task LoadGamesAsync(DrillConfiguration drillConfig, BelrirelSolverOptions solverOptions, Dictionary<string, double>? boards, DrillType drillType, CancellationToken token)
    {
        if (_gameChannel == null)
        {
            throw new InvalidOperationException("LoadGames must be called before LoadGamesAsync");
        }

        logger.LogTrace("Waiting to write new game for {FactoryId}", _factoryId);
        // WaitToWriteAsync returns true once the channel has room, so a game is built only when a
        // slot is free.
        while (await _gameChannel.Writer.WaitToWriteAsync(token))
        {
            DrillGame game;
            {
                logger.LogTrace("Writing new game for {FactoryId}", _factoryId);

                if (token.IsCancellationRequested)
                {
                    return;
                }

                // Each game gets a fresh copy of the caller's configuration, so the position and
                // sim pack overrides below never change drillConfig.
                var newConfig = new DrillConfiguration
                {
                    HeroPosition = drillConfig.HeroPosition,
                    SimPackId = drillConfig.SimPackId,
                    SimPackLibraryId = drillConfig.SimPackLibraryId,
                    ForcedNodeId = drillConfig.ForcedNodeId,
                    IsForcingRecalcRivers = drillConfig.IsForcingRecalcRivers,
                    IsForcingRecalcTurns = drillConfig.IsForcingRecalcTurns,
                    Name = drillConfig.Name,
                    PreflopOrPostflop = drillConfig.PreflopOrPostflop,
                    RecalcAccuracyRiver = drillConfig.RecalcAccuracyRiver,
                    RecalcAccuracyTurn = drillConfig.RecalcAccuracyTurn,
                    RecalcConfigurationId = drillConfig.RecalcConfigurationId,
                    RecalcSecondsRiver = drillConfig.RecalcSecondsRiver,
                    RecalcSecondsTurn = drillConfig.RecalcSecondsTurn,
                    VillainPosition = drillConfig.VillainPosition,
                    EndPoint = drillConfig.EndPoint,
                    PreflopHands = drillConfig.PreflopHands,
                    FlopFilter = drillConfig.FlopFilter
                };

                // Other drill types use the copied configuration as it stands.
                if (drillType == DrillType.LeaderBoard)
                {
                    var dbContext = await dbContextFactory.CreateDbContextAsync(token);

                    try
                    {

                        var library = await dbContext
                            .SimPackLibraries
                            .Include(l => l.SimPacks).FirstAsync(l => l.Id == newConfig.SimPackLibraryId, token);

                        // The hero seat is drawn at random from the library's table size with no
                        // straddle.
                        var availablePositions = library.TableSize.GetAbsolutePositions(StraddleType.None);

                        // Randomly select hero position and configuration
                        var positionIndex = System.Security.Cryptography.RandomNumberGenerator.GetInt32(availablePositions.Count);
                        var newHeroPosition =  availablePositions[positionIndex];
                        newConfig.HeroPosition = newHeroPosition;

                        // Change context every 5 games
                        if (_drillGameCount % 5 == 0)
                        {
                            // Pool of SimPacks with our filtered parameters
                            var simPacks = library.SimPacks.ToList();
                            
                            // Remove games with less than 5 BB
                            simPacks.RemoveAll(p => p.EffectiveStack < 5);

                            // Prefer not to have back to back the same sim pack if there are more than 1 options
                            if (simPacks.Count > 1)
                            {
                                // Example: packs A at 10 BB, B at 3 BB and C at 20 BB, with last
                                // pack A. The stack filter leaves [A, C]; since that is more than
                                // one, A is dropped and C is chosen.
                                simPacks.RemoveAll(p => p.Id == _lastDrillSimPackId);
                            }
                            
                            var randomIndex = System.Security.Cryptography.RandomNumberGenerator.GetInt32(simPacks.Count);
                            newConfig.SimPackId = simPacks[randomIndex].Id;

                            _lastDrillSimPackId = newConfig.SimPackId;
                        }
                        else
                        {
                            // With the count at 1 to 4 (mod 5), the game reuses the pack picked at
                            // the last multiple of five.
                            newConfig.SimPackId = _lastDrillSimPackId;
                        }

                        _drillGameCount++;
                    }
                    finally
                    {
                        // Disposing in finally releases the context even when the library lookup
                        // throws.
                        await dbContext.DisposeAsync();
                    }
                }

                
                game = new DrillGame(newConfig, drillType, solverOptions, boards, simManagerFactory, dbContextFactory);
            }

            logger.LogTrace("Game created, attempting to start game for {FactoryId}", _factoryId);
            // The game is started before it is queued, so the consumer only receives games that
            // are already started.
            await game.StartGame();
            logger.LogTrace("Game started, writing game for {FactoryId}", _factoryId);
                
            logger.LogTrace("Writing game to channel for {FactoryId}", _factoryId);
            // The token passed here can end a write that is waiting for channel space.
            await _gameChannel.Writer.WriteAsync(game, token);

            logger.LogTrace("Game written to channel for {FactoryId}", _factoryId);
        }
    }
        
    /// <summary>
    /// Returns null once the channel is closed and empty. A cancelled token still throws from
    /// ReadAsync.
    /// </summary>
    public async ValueTask<DrillGame?> GetNextGameAsync(CancellationToken token)
    {
        if (_gameChannel == null)
        {
            throw new InvalidOperationException("LoadGames must be called before GetNextGameAsync");
        }
            
        try
        {
            logger.LogTrace("Attempting to read game from channel for {FactoryId}", _factoryId);
            var game = await _gameChannel.Reader.ReadAsync(token);
            logger.LogTrace("Game read from channel for {FactoryId}", _factoryId);
            return game;
        }
        catch (ChannelClosedException)
        {
            logger.LogTrace("Channel closed for {FactoryId}", _factoryId);
            return null;
        }
    }
}
