using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Core.Scoring;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.Logging.Abstractions;
using Poker;
using Poker.Enums;

namespace Belrirel.Ui.Quiz.Tests;

public class TeltetecGameTests
{
    // Heads-up, the hero (SB) acts first. The roll of 80 lands on the raise, the RNG answer; the
    // call is the main action; the fold is outside the solver's strategy.
    private static TeltetecGame StartAtHeroDecision()
    {
        UserConfig.Settings = new UserSettings();
        var hand = new TeltetecHand
        {
            StartingStacks = [100f, 100f], SbInChips = 0.5f, BbInChips = 1f, HeroHand = "AsKs",
            EndNodeId = "r:0:b3:f",
            HeroDecisions =
            [
                new TeltetecHeroDecision
                {
                    NodeId = "r:0", RandomNumber = 80, CorrectNodeId = "r:0:b3",
                    ActionOptions =
                    [
                        new() { NodeId = "r:0:f", Action = new PlayerAction(ActionType.Fold, 0, 1, 0), Frequency = 0f, Ev = -0.5f },
                        new() { NodeId = "r:0:c", Action = new PlayerAction(ActionType.Call, 0.5f, 1, 0), Frequency = 0.6f, Ev = 0.4f },
                        new() { NodeId = "r:0:b3", Action = new PlayerAction(ActionType.Raise, 3, 1, 2), Frequency = 0.4f, Ev = 0.4f },
                    ]
                }
            ]
        };
        var game = new TeltetecGame(new TeltetecQuiz { Hands = [hand] }, NullLogger<TeltetecGame>.Instance);
        game.NextHand();
        Assert.NotEmpty(game.PlayUntilHeroDecision().Last().HeroActionOptions);
        return game;
    }

    [Fact]
    public void Answers_are_scored_and_rated_by_the_rater_rules()
    {
        var game = StartAtHeroDecision();

        var best = game.EvaluateHeroAction("r:0:b3");
        var close = game.EvaluateHeroAction("r:0:c");
        var wrong = game.EvaluateHeroAction("r:0:f");

        Assert.Equal((1.0, DecisionRating.Best), (best.Score, best.Rating));
        Assert.Equal(DecisionRating.Good, close.Rating);
        Assert.InRange(close.Score, 0.01, 0.99);
        // 0.9 bb lost against a 1.5 bb pot is past the preflop blunder line.
        Assert.Equal((0.0, DecisionRating.Blunder), (wrong.Score, wrong.Rating));
        Assert.Equal((1.0 + close.Score) / 3, game.GetScore(), 6);
    }
}
