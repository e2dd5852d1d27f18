using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Features.SimResolver.Wizard;

/// <summary>
/// A single community position (flop 1-3 / turn / river) in the wizard preview.
/// </summary>
public sealed partial class WizardBoardSlotViewModel : ObservableObject
{
    /// <param name="isPlayed">True for a slot on a street the analyzed hand was already
    /// played on; its card is fixed and can't be removed.</param>
    public WizardBoardSlotViewModel(bool isPlayed)
    {
        IsPlayed = isPlayed;
    }

    /// <summary>
    /// Set only in the constructor and never raises change notifications, so a played slot's
    /// CanRemove always stays false.
    /// </summary>
    public bool IsPlayed { get; }

    /// <summary>
    /// Empty = not set yet. Notifies <see cref="CanRemove"/> directly because its own
    /// getter reads Card.
    /// </summary>
    [NotifyPropertyChangedFor(nameof(HasCard))]
    [NotifyPropertyChangedFor(nameof(CanRemove))]
    [ObservableProperty]
    private string? _card;

    /// <summary>True only on the card the user is currently being asked for.</summary>
    [ObservableProperty]
    private bool _isNext;

    /// <summary>
    /// Computed from Card with no notification of its own; it refreshes only through the attribute
    /// on Card, so any new property reading Card needs its own NotifyPropertyChangedFor there.
    /// </summary>
    public bool HasCard => Card is not null;

    /// <summary>
    /// Removable once a card is set, unless the slot belongs to an already-played street.
    /// </summary>
    public bool CanRemove => HasCard && !IsPlayed;
}
