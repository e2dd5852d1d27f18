using Avalonia;
using Avalonia.Controls;
using Belrirel.AvaloniaControls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using Belrirel.Ui;
using Belrirel.Ui.Features.SimBrowser.BoardSolve;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Features.SimResolver.Wizard;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.DependencyInjection;
using Poker.Enums;

namespace Belrirel.Ui.Sims.Tests;

public class CustomSolveWizardTests
{
    /// <summary>The board dialog of the flop deal after the SB raise is called, as the sim browser opens it for a flop solve.</summary>
    static async Task<(BoardSolveDialogViewModel Dialog, List<SimResolverSetup> Sent)> OpenFlopSolve(Func<SimResolverSetup, FlopSolveSubmission> answer)
    {
        // Each test's answer decides what the submit callback returns. Every setup submitted is
        // kept in Sent, in order.
        GlobalValues.IsHeadlessTesting = true;
        UserConfig.Settings = new UserSettings();
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        TestIoc.Use(services.BuildServiceProvider());
        var store = CustomSolveSizingStore.InMemory();
        // The board starts empty and is dealt by SetNewCards below. The node id is the preflop
        // line after the SB raise is called.
        var setup = new SimResolverSetup("HU", Guid.NewGuid(), "r:0:b25:c", Street.Flop, "", 5, 97.5,
            [new("BB", true, 40, [], store.Streets(true, Street.Flop)), new("SB", false, 60, [], store.Streets(false, Street.Flop))],
            store.Advanced);
        var sent = new List<SimResolverSetup>();
        var dialog = new BoardSolveDialogViewModel("", BoardSolveMode.FlopSolve,
            () => Task.FromResult<CustomSizeSolveViewModel?>(new CustomSizeSolveViewModel(null!, setup, null, null!, store)),
            submitRequest: submitted =>
            {
                sent.Add(submitted);
                return Task.FromResult(answer(submitted));
            });
        // CustomSolve is only set once this command has run the factory above, so SetNewCards must
        // come after the await.
        await dialog.OpenCustomSolveCommand.ExecuteAsync(null);
        dialog.CustomSolve!.SetNewCards("Kh7d2c");
        return (dialog, sent);
    }

    [AvaloniaFact]
    public async Task The_review_steps_solve_sends_the_sizes_entered_and_closes_with_the_submitted_flop_solve()
    {
        // The answer puts the submitted setup into its CustomSolve, so the result can be checked
        // to hold the very instance that was sent.
        var (dialog, sent) = await OpenFlopSolve(setup =>
            new FlopSolveSubmission(new CustomSolve(Guid.NewGuid(), Street.Flop, setup.BaseNodeId, setup.SourcePokerSimId, setup.Board, setup), null));
        var wizard = dialog.WizardView!;
        // The entry is kept exactly as typed, "50, 125" with its space, which is what the
        // submitted setup is checked against.
        wizard.Solve.Players[0].Streets[0].Bet = "50, 125";

        // Solve is run from the review step, the step the dialog shows it on.
        wizard.GoToCommand.Execute(WizardStep.Review);
        Assert.True(wizard.IsReviewStep);
        await dialog.SolveCommand.ExecuteAsync(null);

        var setup = Assert.Single(sent);
        Assert.Equal("Kh7d2c", setup.Board);
        Assert.Equal("50, 125", setup.Players[0].Streets[0].Bet);
        Assert.Equal(BoardSolveKind.FlopSolve, dialog.RequestResult!.Kind);
        Assert.Same(setup, dialog.RequestResult.FlopSolve!.Setup);
    }

    [AvaloniaFact]
    public async Task A_refused_solve_keeps_the_dialog_open_and_the_review_step_shows_why()
    {
        // A submission with no solve and a message is a refusal.
        var (dialog, sent) = await OpenFlopSolve(_ => new FlopSolveSubmission(null, "No solver here."));
        // The dialog draws cards, which take the program's card theme (this project's test app has none).
        if (!Application.Current!.Styles.OfType<IxbeToTheme>().Any())
            Application.Current.Styles.Add(new IxbeToTheme());
        // The theme is added only when it is missing, so it is not added twice within one app. The
        // window puts the review view in the visual tree, which gives IsEffectivelyVisible
        // meaning.
        var window = new Window { Width = 900, Height = 1200, Content = new BoardSolveDialogView { DataContext = dialog } };
        window.Show();
        dialog.WizardView!.GoToCommand.Execute(WizardStep.Review);

        await dialog.SolveCommand.ExecuteAsync(null);
        // Runs queued UI work so the error text has updated before the visual tree is read.
        Avalonia.Threading.Dispatcher.UIThread.RunJobs();

        Assert.Single(sent);
        // No request result means the dialog stays open.
        Assert.Null(dialog.RequestResult);
        var review = window.GetVisualDescendants().OfType<WizardReviewStepView>().Single();
        Assert.True(review.IsEffectivelyVisible);
        var error = review.GetVisualDescendants().OfType<TextBlock>().Single(text => text.Name == "SubmitErrorText");
        Assert.True(error.IsEffectivelyVisible);
        Assert.Equal("No solver here.", error.Text);
    }
}
