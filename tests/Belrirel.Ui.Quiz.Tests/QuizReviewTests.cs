using System.Text.Json;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Shared.UserConfiguration;

namespace Belrirel.Ui.Quiz.Tests;

public class QuizReviewTests
{
    [AvaloniaFact]
    public void Review_explanation_shows_the_hands_quick_hit()
    {
        // The stand-in's first quiz, answered with its correct raise, as the review builds its decision.
        UserConfig.Settings = new();
        // Web defaults read the file's camel-case property names. The file is read from the test
        // output's data/cardles folder.
        var quiz = JsonSerializer.Deserialize<TeltetecQuiz>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "cardles", "2026-01-01.json")), new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
        var decision = TeltetecDecisionViewModel.Create(quiz.Hands[0], 0, new TeltetecUserAnswer { ChosenAction = "Raise 2.5bb", Score = 1 });
        var view = new TeltetecExplanationDialogView { DataContext = new TeltetecExplanationDialogViewModel(decision) };
        new Window { Content = view }.Show();

        // A TextBlock built from inlines has its text in its Runs, so the runs are joined.
        // Otherwise Text is used.
        var shown = view.GetVisualDescendants().OfType<TextBlock>().Where(t => t.IsEffectivelyVisible)
            .Select(t => t.Inlines is { Count: > 0 } inlines ? string.Concat(inlines.OfType<Run>().Select(r => r.Text)) : t.Text).ToList();

        Assert.Contains("Quick hit", shown);
        Assert.Contains("Raise", shown);
        // A correct answer is reviewed with the quick hit only, not the full deal.
        Assert.DoesNotContain("Full deal", shown);
    }
}
