using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.SimResolver.Wizard;

/// <summary>One size list drawn as chips, with a problem line when it has one.</summary>
public sealed partial class WizardSizeRowViewModel : ObservableObject
{
    private readonly Action<WizardSizeRowViewModel> _edit;

    public WizardSizeRowViewModel(SimResolverStreetSizingViewModel sizing, SizeListKind kind, Action<WizardSizeRowViewModel> edit)
    {
        Sizing = sizing;
        Kind = kind;
        _edit = edit;
    }

    public SimResolverStreetSizingViewModel Sizing { get; }

    public SizeListKind Kind { get; }

    /// <summary>The list name in capitals.</summary>
    public string Label => Kind.ToString().ToUpperInvariant();

    /// <summary>The list parsed back out of its text, in the order it was typed.</summary>
    public IReadOnlyList<SizeChip> Chips => SizeListText.Parse(Sizing.GetList(Kind)).Select(SizeChip.From).ToList();

    /// <summary>
    /// Chips parses the text again on every read, so this and every Chips binding each pay for a
    /// fresh parse.
    /// </summary>
    public bool IsEmpty => Chips.Count == 0;

    /// <summary>
    /// The sentence shown under a broken list, with <c>null</c> while the list holds nothing
    /// that stops the solve.
    /// </summary>
    public string? Problem => SizeListText.Problem(Sizing.GetList(Kind), Kind);

    /// <summary>
    /// This re-runs the problem check on every read.
    /// </summary>
    public bool HasProblem => Problem is not null;

    /// <summary>Re-reads the underlying list after an edit, so the chips and any problem line catch up.</summary>
    public void Refresh()
    {
        // These values are computed from Sizing and raise no notifications themselves. Call this
        // after every change to the list text, or the chips and the problem line go stale.
        OnPropertyChanged(nameof(Chips));
        OnPropertyChanged(nameof(IsEmpty));
        OnPropertyChanged(nameof(Problem));
        OnPropertyChanged(nameof(HasProblem));
    }

    /// <summary>
    /// Passes this row to the owner's callback, which decides how the list is edited.
    /// </summary>
    [RelayCommand]
    private void Edit() => _edit(this);
}

/// <summary>
/// One size chip as drawn, split into its amount and its mark.
/// </summary>
public sealed record SizeChip(string Size, string Amount, string Mark)
{
    public static SizeChip From(string size)
    {
        // Size keeps the original text, while Amount and Mark are the pieces Split returns.
        var (amount, mark) = SizeListText.Split(size);

        return new SizeChip(size, amount, mark);
    }
}
