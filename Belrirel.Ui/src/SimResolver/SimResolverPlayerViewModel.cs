namespace Belrirel.Ui.Features.SimResolver;

using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.SimResolver.Services;
using Poker.Enums;
using Belrirel.Ui.Shared.Dialogs;

/// <summary>The configurable setup of one player in the Simulate panel.</summary>
public sealed partial class SimResolverPlayerViewModel : ObservableObject
{
    private readonly IInteractionService _interactionService;
    private readonly IClipboardService? _clipboardService;
    private readonly CustomSolveSizingStore? _profileStore;
    private readonly SimResolverPlayerSetup _setup;

    /// <summary>The player's solver profile: GTO, or incentives edited in the panel.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsProfileCustom))]
    private SolverProfile _profile;

    /// <summary>The player's position, editable where the game left it unassigned.</summary>
    [ObservableProperty]
    private string _position;

    /// <summary>Non-<see langword="null"/> while the player's range is set; the percent of hands in it.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsRangeDefined)),
     NotifyPropertyChangedFor(nameof(IsRangeUnset)), NotifyPropertyChangedFor(nameof(IsRangeUnavailable))]
    private double? _rangePercent;

    /// <summary>The range that <see cref="SetRange"/> and <see cref="ResetRange"/> keep in sync with <see cref="Hands"/>.</summary>
    [ObservableProperty]
    private IReadOnlyList<double> _rangeWeights;

    /// <param name="startStreet">The street of the first tab.</param>
    /// <param name="availablePositions">The positions an editable player can take; empty leaves the position fixed.</param>
    /// <param name="isRangeEditable">The player's range can be assigned and edited.</param>
    /// <param name="restoresProfile">Starts from the profile matching the setup's incentives rather than GTO.</param>
    /// <param name="profileStore">The saved profiles the restored profile is matched against.</param>
    public SimResolverPlayerViewModel(IInteractionService interactionService, SimResolverPlayerSetup setup,
        Street startStreet, IReadOnlyList<string>? availablePositions = null, bool isRangeEditable = false,
        IClipboardService? clipboardService = null, bool restoresProfile = false, CustomSolveSizingStore? profileStore = null)
    {
        _interactionService = interactionService;
        _clipboardService = clipboardService;
        _profileStore = profileStore;
        _setup = setup;
        _rangeWeights = setup.RangeWeights;
        _rangePercent = setup.RangePercent;
        // Set the backing fields rather than the properties: setting Position would run
        // OnPositionChanged, which loops over Streets before Streets is built.
        _position = setup.Position;
        // Only a restoring player matches its incentives against the saved profiles; a null store
        // passes no saved profiles to the match.
        _profile = restoresProfile ? SolverProfile.For(setup.Incentives, profileStore?.SavedProfiles) : SolverProfile.Gto;
        AvailablePositions = availablePositions ?? [];
        IsRangeEditable = isRangeEditable;
        IsOutOfPosition = setup.IsOutOfPosition;
        // A copy, so edits to Hands leave the setup's list intact for ResetRange.
        Hands = new ObservableCollection<string>(setup.Hands);
        // Tab i edits the street i streets after startStreet, and each tab starts with the
        // player's position.
        Streets = setup.Streets.Select((sizes, i) =>
            new SimResolverStreetSizingViewModel(setup.Position, startStreet + i, sizes)).ToList();
    }

    /// <summary>The positions the player can take; empty leaves the position fixed.</summary>
    public IReadOnlyList<string> AvailablePositions { get; }

    /// <summary>The position can be edited.</summary>
    public bool IsPositionEditable => AvailablePositions.Count > 0;

    /// <summary>The player acts first, out of position.</summary>
    public bool IsOutOfPosition { get; }

    /// <summary>The player's range can be assigned and edited.</summary>
    public bool IsRangeEditable { get; }

    /// <summary>The incentives have been edited away from GTO.</summary>
    public bool IsProfileCustom => Profile != SolverProfile.Gto;

    /// <summary>An editable range is unset: shown and empty until one is assigned.</summary>
    /// <summary>The player's range is set.</summary>
    public bool IsRangeDefined => RangePercent is not null;

    public bool IsRangeUnset => IsRangeEditable && !IsRangeDefined;

    /// <summary>The range is unset and cannot be assigned.</summary>
    public bool IsRangeUnavailable => !IsRangeEditable && !IsRangeDefined;

    /// <summary>The hands in the player's range.</summary>
    public ObservableCollection<string> Hands { get; }

    /// <summary>One tab per remaining street, in order.</summary>
    public IReadOnlyList<SimResolverStreetSizingViewModel> Streets { get; }

    /// <summary>Any street edits a donk size.</summary>
    public bool HasDonk => Streets.Any(street => street.HasDonk);

    /// <summary>Opens the range editor for this player and assigns what it returns.</summary>
    [RelayCommand]
    private async Task EditRange()
    {
        var weights = await _interactionService.RequestAsync(
            new SimResolverRangeDialogViewModel(Position, RangeWeights, _clipboardService), DialogPlacements.PanelOnSmall);
        // A null result means the dialog was dismissed, and the current range stays.
        if (weights is not null)
        {
            SetRange(weights);
        }
    }

    /// <summary>Keeps <see cref="RangeWeights"/>, <see cref="RangePercent"/> and <see cref="Hands"/> in step: an empty range is no range at all.</summary>
    private void SetRange(IReadOnlyList<double> weights)
    {
        // A range with no hands clears both weights and percent, so it reads as unset rather than
        // as a 0% range.
        var combos = SolverRange.Hands(weights);
        SetRange(combos.Count > 0 ? weights : null, combos.Count > 0 ? SolverRange.Percent(weights) : null, combos);
    }

    /// <summary>Restores the range the player was set up with.</summary>
    public void ResetRange() => SetRange(_setup.RangeWeights, _setup.RangePercent, _setup.Hands);

    private void SetRange(IReadOnlyList<double>? weights, double? percent, IReadOnlyList<string> hands)
    {
        RangeWeights = weights;
        RangePercent = percent;
        // Hands has no setter, so it is refilled in place and anything bound to it keeps the same
        // collection.
        Hands.Clear();
        foreach (var hand in hands)
        {
            Hands.Add(hand);
        }
    }

    /// <summary>Opens the profile editor for this player and assigns what it returns: GTO, or a profile with the values chosen.</summary>
    [RelayCommand]
    private async Task EditProfile()
    {
        var profile = await _interactionService.RequestAsync(
            new SimResolverProfileDialogViewModel(Position, Profile, _profileStore, _interactionService),
            DialogPlacements.SheetOnSmall);
        // A null result keeps the current profile. Assigning Profile also refreshes
        // IsProfileCustom.
        if (profile is not null)
        {
            Profile = profile;
        }
    }

    partial void OnPositionChanged(string value)
    {
        // Each street tab keeps its own copy of the position, so every tab is updated when the
        // position changes.
        foreach (var street in Streets)
        {
            street.Position = value;
        }
    }

    /// <summary>The player's setup as currently configured.</summary>
    public SimResolverPlayerSetup ToSetup() =>
        new(Position, IsOutOfPosition, RangePercent, [.. Hands],
            [.. Streets.Select(street => street.ToSizes())], RangeWeights, Profile.Incentives);
}
