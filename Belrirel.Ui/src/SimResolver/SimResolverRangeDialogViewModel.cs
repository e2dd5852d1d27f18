using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.Shared.Services;

namespace Belrirel.Ui.Features.SimResolver;

public sealed partial class SimResolverRangeDialogViewModel : RequestViewModelBase<IReadOnlyList<double>>
{
    private readonly IClipboardService? _clipboard;
    /// <summary>
    /// Set while one side is being pushed to the other, so the slider update caused by a weights
    /// change doesn't re-pick the range and overwrite it.
    /// </summary>
    private bool _isSyncingSlider;

    // The range being edited. Every edit notifies Summary, and Clear/Copy
    // key off HasHands.
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Summary))]
    [NotifyCanExecuteChangedFor(nameof(ClearCommand))]
    [NotifyCanExecuteChangedFor(nameof(CopyCommand))]
    private IReadOnlyList<double> _weights;

    // The brush as a typed percent of hands.
    [ObservableProperty]
    private string _brushPercent = "100";

    // The same brush as a 0–1 weight — the form the range already uses.
    [ObservableProperty]
    private double _brushWeight = 1;

    // A strength range: the two handles, each an index into the 169-strength order.
    [ObservableProperty]
    private int _sliderLower;

    [ObservableProperty]
    private int _sliderUpper;

    [ObservableProperty]
    private string? _notice;

    public SimResolverRangeDialogViewModel(
        string position,
        IReadOnlyList<double>? weights,
        IClipboardService? clipboard = null)
    {
        _clipboard = clipboard;
        Title = position + " range";
        _weights = weights ?? SolverRange.Empty;

        var (lower, upper) = SolverRange.StrengthSpan(_weights);
        // Backing fields are set directly so no slider change handler runs and the passed-in
        // weights are kept as given.
        _sliderLower = lower;
        _sliderUpper = upper;
    }

    // e.g. "18.7% · 122.2 combos".
    public string Summary =>
        Weights.All(weight => weight <= 0)
            ? "No hands yet"
            : $"{SolverRange.Percent(Weights).ToString("0.#", CultureInfo.InvariantCulture)}%"
              + $" · {SolverRange.Combos(Weights).ToString("0.#", CultureInfo.InvariantCulture)} combos";

    // Picks the range between the two handles.
    private void TakeSliderRange() =>
        Weights = SolverRange.Strongest(Math.Min(SliderLower, SliderUpper), Math.Max(SliderLower, SliderUpper), BrushWeight);

    // Applies a change without it feeding back into the other side.
    private void SyncSlider(Action sync)
    {
        // A nested call made during a sync is dropped, not queued.
        if (_isSyncingSlider) return;
        _isSyncingSlider = true;
        sync();
        _isSyncingSlider = false;
    }

    private bool HasHands() => Weights.Any(weight => weight > 0);

    [RelayCommand(CanExecute = nameof(HasHands))]
    private void Clear() => Weights = SolverRange.Empty;

    [RelayCommand(CanExecute = nameof(HasHands))]
    private async Task Copy()
    {
        // With no clipboard service, copy reports failure.
        var copied = _clipboard is not null && await _clipboard.SetTextAsync(SolverRange.ToText(Weights));
        Notice = copied ? "Range copied" : "Couldn't copy the range";
    }

    // Pastes a range from the clipboard.
    [RelayCommand]
    private async Task Paste()
    {
        var text = _clipboard is null ? null : await _clipboard.GetTextAsync();

        if (!SolverRange.TryParse(text, out var range))
        {
            Notice = string.IsNullOrWhiteSpace(text)
                ? "Nothing to paste"
                : "That isn't a range we can read";
            return;
        }

        // Weights must be set before Notice, because the weights change handler clears Notice.
        Weights = range;
        Notice = "Range pasted";
    }

    public override IReadOnlyList<double> ProduceResult() => Weights;

    partial void OnWeightsChanged(IReadOnlyList<double> value)
    {
        // Any edit clears the last message; Paste sets its notice afterwards so that one survives.
        Notice = null;
        SyncSlider(() =>
        {
            var (lower, upper) = SolverRange.StrengthSpan(value);
            SliderLower = lower;
            SliderUpper = upper;
        });
    }

    // A typed percent outside (0, 100] or unreadable keeps the last weight.
    partial void OnBrushPercentChanged(string value)
    {
        if (SolverInputParser.TryParseNumber(value, out var percent)
            && percent > 0 && percent <= 100)
        {
            // e.g. "25" gives a weight of 0.25.
            BrushWeight = percent / 100.0;
        }
    }

    /// <summary>
    /// The handles may cross; TakeSliderRange orders them with Min and Max.
    /// </summary>
    partial void OnSliderLowerChanged(int value) => SyncSlider(TakeSliderRange);
    partial void OnSliderUpperChanged(int value) => SyncSlider(TakeSliderRange);
}
