/*
 * Tests the quiz game rules and the game page. StartAtHeroDecision builds a one-hand heads-up quiz
 * in memory with three hero options and plays it to the hero's decision. The scoring test answers
 * that decision three times through EvaluateHeroAction and compares the results with the game's
 * running score. A rater test totals a preflop pot that includes antes, in big blinds. The
 * headless page test copies the program's data, lengthens today's quiz to three hands, presents
 * the game page through a RouteContainer, answers hand 1 and presses Play Next Hand, while Until
 * runs the UI dispatcher and polls.
 */
using System.Text.Json.Nodes;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Scoring;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Features.Teltetec.Services;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.DependencyInjection;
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
        // UserConfig.Settings is static, so it is reset to defaults before each game is built;
        // otherwise settings left by other tests could carry over.
        UserConfig.Settings = new UserSettings();
        // CorrectNodeId r:0:b3 matches the raise option, and EndNodeId r:0:b3:f ends the hand with
        // a fold after that raise.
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
        // The quiz holds only this hand, so NextHand deals it.
        var game = new TeltetecGame(new TeltetecQuiz { Hands = [hand] }, NullLogger<TeltetecGame>.Instance);
        game.NextHand();
        // This guards the setup: if no decision with options is reached, every test that uses this
        // helper fails here.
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
        // The call has the same EV as the raise, 0.4, but it rates only Good and scores strictly
        // between 0 and 1.
        Assert.Equal(DecisionRating.Good, close.Rating);
        Assert.InRange(close.Score, 0.01, 0.99);
        // 0.9 bb lost against a 1.5 bb pot is past the preflop blunder line.
        Assert.Equal((0.0, DecisionRating.Blunder), (wrong.Score, wrong.Rating));
        // The score averages the three answers: (1.0 + close + 0.0) / 3. Each EvaluateHeroAction
        // call above therefore counts as one answered decision. The check is to six decimal
        // places.
        Assert.Equal((1.0 + close.Score) / 3, game.GetScore(), 6);
    }

    [Fact]
    public void The_ante_counts_in_big_blinds_in_the_pot()
    {
        var hand = new TeltetecHand { StartingStacks = [10000f, 10000f], SbInChips = 50, BbInChips = 100, AnteInChips = 10 };

        // 0.5 + 1 bb of blinds and two antes of 0.1 bb.
        Assert.Equal(1.7f, TeltetecRater.TotalPotBb("r:0", hand), 3);
    }

    [AvaloniaFact]
    public async Task Play_next_hand_deals_the_next_hand_up_to_the_heros_decision()
    {
        // The stand-in's data with today's quiz made three hands long: its hand twice more, under
        // other ids.
        var source = Path.Combine(AppContext.BaseDirectory, "data");
        // All work happens on a new temp copy, so the data in the test output stays unchanged for
        // other tests.
        var data = Directory.CreateTempSubdirectory().FullName;
        foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(data, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target);
        }
        // The first file in sorted name order under cardles is taken as today's quiz, so the
        // choice does not depend on file-system order.
        var quizFile = Directory.GetFiles(Path.Combine(data, "cardles")).Order().First();
        var quiz = JsonNode.Parse(File.ReadAllText(quizFile))!;
        var hands = quiz["hands"]!.AsArray();
        for (var i = 2; i <= 3; i++)
        {
            var hand = hands[0]!.DeepClone();
            // A fresh GUID gives each copy an id distinct from the first hand and from the other
            // copy.
            hand["id"] = Guid.NewGuid().ToString();
            hands.Add(hand);
        }
        File.WriteAllText(quizFile, quiz.ToJsonString());
        // The extra arguments point the program's DataDirectory at the modified copy.
        var (server, provider) = await StandIn.SignedInProgram(null, "--DataDirectory", data);
        await using var _ = server;
        await using var __ = provider;
        var today = (await provider.GetRequiredService<TeltetecManager>().GetCardles()).Value.Items[0];

        // The game page as the router presents it for today's quiz.
        await using var appScope = provider.CreateAsyncScope();
        // The presentation scope creates the view and its view model together; the view model is
        // read back from the view's DataContext.
        var scope = appScope.ServiceProvider.GetRequiredService<IPresentationFactory>().CreateNewPresentationScopeFor<TeltetecGameViewModel>();
        var view = scope.Owner!;
        var game = (TeltetecGameViewModel)view.DataContext!;
        // Rehydrate sets the route state before navigation, starting at hand 1 of today's quiz.
        await game.Rehydrate(new TeltetecGameRouteState { Id = today.TeltetecId, Hand = 1 });
        var router = new RouteContainer();
        var window = new Window { Width = 1240, Height = 800, Content = router };
        // The scope is attached to the window before the window is shown and before the router
        // navigates.
        PresentationScope.SetScope(window, scope);
        window.Show();
        // ReplaceRoot makes the game page the router's root, and PresentedTask is awaited before
        // any interaction.
        var shown = await router.TryDirectNavigateTo(new DirectRouteModel(view, game), NavigationPlacement.ReplaceRoot);
        await shown.PresentedTask!;
        // The hero's options arrive asynchronously, so the test polls for them.
        await Until(() => game.HeroActionOptions is { Count: > 0 });
        // Any answer will do. Choosing the first option finishes hand 1, which should bring up the
        // next-hand button.
        game.ChooseActionCommand.Execute(game.HeroActionOptions!.First());
        await Until(() => game.IsShowingNextHandButton);

        // The button is found by its visible caption and its own command is run, as a click would
        // run it. Single fails if the button is missing or duplicated.
        var next = view.GetVisualDescendants().OfType<Button>().Single(b => b.IsEffectivelyVisible && b.Content as string == "Play Next Hand");
        next.Command!.Execute(next.CommandParameter);

        // To pass, the hand number must reach 2 and the new hand must also reach the hero's
        // decision.
        await Until(() => game.CurrentHandNumber == 2 && game.HeroActionOptions is { Count: > 0 });
        window.Close();
    }

    /// <summary>
    /// Polls up to 500 times with 20 ms between tries, about ten seconds plus job time. Each round
    /// runs pending UI jobs so that work posted to the dispatcher moves on, and the final assert
    /// turns a timeout into a failure.
    /// </summary>
    private static async Task Until(Func<bool> done)
    {
        for (var i = 0; i < 500 && !done(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(20);
        }
        Assert.True(done());
    }
}
