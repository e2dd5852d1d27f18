using System.Globalization;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Belrirel.Ui.Features.SimResolver.Services;

namespace Belrirel.Ui.Features.SimBrowser;

/**
 * The live progress line for a flop solve: a label, a detail line and a progress bar.
 *
 * Exploitability falls off toward a target, so the bar follows it on a log scale from one
 * hundred percent of the pot down to the target. The bar only ever moves forward, so a reading
 * that would step it backward is ignored.
 */
public sealed partial class FlopSolveStatusModel : ObservableObject
{
    /** The exploitability, in percent of the pot, that the log scale starts from. */
    private const double StartExploitabilityPct = 100.0;

    /** Cancels the solve this model reports on. */
    private readonly Func<Task> _cancel;

    public FlopSolveStatusModel(Func<Task> cancel)
    {
        _cancel = cancel;
    }

    /** True until a fraction is known, so the view can show an indeterminate bar. */
    public bool IsProgressUnknown => Progress is null;

    public string Caveat => "Early numbers move a lot. EVs and equity arrive when the solve finishes.";

    /**
     * Shows the solve record and, when there is one, the live node reading. A succeeded record
     * wins, so the line never claims Solving over a finished result. The live reading's
     * exploitability beats the record's own.
     */
    public void Update(FlopSolveView view, LiveNodeView? reading)
    {
        if (view.Status == "succeeded")
        {
            MarkSolved(view);
            return;
        }
        // Any status other than succeeded or running reads as Queued, and Progress keeps its last
        // value.
        if (view.Status != "running")
        {
            Label = "Queued";
            Detail = "";
            return;
        }

        var phase = view.Progress?.Phase;
        var finishing = phase is "exporting" or "uploading";
        // A live reading, when present, overrides the record's exploitability.
        var exploitabilityPct = reading?.ExploitabilityPct ?? view.Progress?.ExploitabilityPct;
        var targetPct = view.Target?.AccuracyPctPot;
        // Exporting and uploading show a full bar whatever exploitability says.
        double? fraction = finishing
            ? 1.0
            : (exploitabilityPct is { } exploitability && targetPct is { } target
                ? GetFraction(exploitability, target)
                : null);
        // The first known fraction is always taken; after that only a larger one replaces it, so a
        // live reading that ticks exploitability back up leaves the bar where it was.
        if (fraction is { } value && (Progress is not { } current || value > current))
        {
            Progress = value;
        }
        Label = finishing ? "Finishing" : "Solving";
        // A fraction of 0.5 shows as "50%". A missing LiveStrategy flag counts as true and shows
        // "Starting up".
        Detail = finishing
            ? "Saving result"
            : Progress is { } recorded
                ? $"{Math.Round(recorded * StartExploitabilityPct)}%"
                : view.Progress?.LiveStrategy ?? true
                    ? "Starting up"
                    : "No live strategy";
    }

    /**
     * Maps log(exploitability) from [log(100), log(target)] onto [0, 1], so the geometric mean of
     * one hundred and the target lands exactly on half. A non finite result only happens on bad
     * input and gives zero, so the answer is always in [0, 1].
     */
    public static double GetFraction(double exploitabilityPct, double targetPct)
    {
        // With target 1, an exploitability of 10 gives log(10) / log(100) = 0.5. Readings above
        // 100 come out negative and clamp to 0. A target of 100 divides by log(1) = 0, which is
        // not finite and so gives 0.
        var fraction = Math.Log(StartExploitabilityPct / exploitabilityPct)
            / Math.Log(StartExploitabilityPct / targetPct);
        return double.IsFinite(fraction) ? Math.Clamp(fraction, 0, 1) : 0;
    }

    /** A full bar, because finishing is reported by the server and never measured locally. */
    private void MarkSolved(FlopSolveView view)
    {
        Label = "Solved";
        Detail = view.Result is { } result
            ? $"to {Format(result.FinalExploitabilityPct)}% pot"
            : "";
        Progress = 1.0;
        IsSolved = true;
    }

    /** A solved record has nothing to cancel, so the command follows the flag. */
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(CancelCommand))]
    private bool _isSolved;

    /** Cancels the solve. */
    [RelayCommand(CanExecute = nameof(CanCancel))]
    private Task Cancel() => _cancel();

    private bool CanCancel() => !IsSolved;

    /// <summary>
    /// Invariant culture keeps a dot separator, so 0.5 formats as "0.50".
    /// </summary>
    private static string Format(double pct) => pct.ToString("0.00", CultureInfo.InvariantCulture);

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsProgressUnknown))]
    private double? _progress;

    [ObservableProperty] private string _label = "Queued";
    [ObservableProperty] private string _detail = "";
}
