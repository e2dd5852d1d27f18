/*
 * Backs a dialog that shows details of the last drill decision, reading the rating, both actions,
 * EV loss, strategy, random number and board from LastAction. The ViewFullBreakdown command stores
 * its choice and closes the dialog, and ProduceResult then returns that stored choice.
 */
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.AvaloniaControls.Utilities;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillDecisionDetailViewModel : RequestViewModelBase<DrillDecisionDetailAction>
{
    /// <summary>
    /// Keeps the enum's default value unless ViewFullBreakdown runs.
    /// </summary>
    private DrillDecisionDetailAction _result;

    public required LastActionResult LastAction { get; init; }

    public string BoardCards { get; init; } = string.Empty;

    public Belrirel.Core.Scoring.DecisionRating Rating => LastAction.DecisionRating;
    public string RatingLabel => Rating.ToString();
    public Belrirel.AvaloniaControls.SolverBarModel? Strategy => LastAction.Strategy;
    public bool HasStrategy => Strategy != null;
    public string YourAction => LastAction.YourAction;
    public string BestAction => LastAction.SolverAction;
    public string EvLossText => TextFormatters.FormatEvLost(LastAction.EvDiff, 2, true) + " EV";
    public string RngText => LastAction.RandomNumber.ToString();
    /// <summary>
    /// A random number of zero or less hides the RNG display.
    /// </summary>
    public bool HasRng => LastAction.RandomNumber > 0;

    public bool HasBoard => BoardCards.Length > 0;

    [RelayCommand]
    private async Task ViewFullBreakdown()
    {
        // Stored before closing so that ProduceResult returns this choice rather than the default.
        _result = DrillDecisionDetailAction.ViewFullBreakdown;
        await TryClose();
    }

    public override DrillDecisionDetailAction ProduceResult() => _result;
}
