/*
 * Defines tree and advanced settings records and a per-street view model that edits bet, raise and
 * donk size lists as text. The view model turns sizes into field text with SizeListText.ForField,
 * checks each list with SizeListText.Problem through data-annotation validation, and turns the
 * text back into sizes with FromField in ToSizes. A donk list is carried only if the sizes given
 * to the constructor had one.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls;
using Poker.Enums;
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Ui.Features.SimResolver;

public sealed record SimResolverTreeSettings(
    double AllInThresholdPercent,
    double AllInBelowPotMultiple,
    string MinimumBetSize,
    double MergeSizesPercent,
    int FlopBetCap,
    int TurnBetCap,
    int RiverBetCap);

/// <summary>
/// Unlike the tree settings, both all-in values may be null, and the rake values default to null
/// when left out.
/// </summary>
public sealed record SimResolverAdvancedSettings(
    double? AllInThresholdPercent,
    double? AllInBelowPotMultiple,
    string MinimumBetSize,
    double MergeSizesPercent,
    int FlopBetCap,
    int TurnBetCap,
    int RiverBetCap,
    bool IncludeRake,
    int MaxBetCap,
    double? RakePercent = null,
    double? RakeCapBb = null);

public sealed partial class SimResolverStreetSizingViewModel : ObservableValidator
{
    public SimResolverStreetSizingViewModel(
        string position,
        Street street,
        SimResolverStreetSizes sizes)
    {
        Position = position;
        Street = street;
        // HasDonk is set once here, so SetSizes can never add a donk list later.
        HasDonk = sizes.Donk is not null;
        // Writing the backing fields directly raises no change events, so ValidateAllProperties is
        // called afterwards to report errors in the starting text.
        _bet = SizeListText.ForField(sizes.Bet);
        _raise = SizeListText.ForField(sizes.Raise);
        _donk = SizeListText.ForField(sizes.Donk);
        _allIn = sizes.AllIn;
        ValidateAllProperties();
    }

    public string Position { get; set; }
    public Street Street { get; }
    public string Label => Street.ToString().ToUpperInvariant();
    public bool HasDonk { get; }

    [ObservableProperty]
    [NotifyDataErrorInfo]
    [CustomValidation(typeof(SimResolverStreetSizingViewModel), nameof(ValidateBet))]
    private string _bet;

    [ObservableProperty]
    [NotifyDataErrorInfo]
    [CustomValidation(typeof(SimResolverStreetSizingViewModel), nameof(ValidateRaise))]
    private string _raise;

    [ObservableProperty]
    [NotifyDataErrorInfo]
    [CustomValidation(typeof(SimResolverStreetSizingViewModel), nameof(ValidateDonk))]
    private string _donk;

    [ObservableProperty]
    private bool _allIn;

    public void SetSizes(SimResolverStreetSizes sizes)
    {
        Bet = SizeListText.ForField(sizes.Bet);
        Raise = SizeListText.ForField(sizes.Raise);
        AllIn = sizes.AllIn;
        // If the new sizes have no donk list, the current donk text is kept rather than cleared.
        if (!HasDonk) return;
        string? donk = sizes.Donk;
        if (donk is not null) Donk = SizeListText.ForField(donk);
    }

    /// <summary>
    /// Any kind other than Bet or Raise reads the donk text.
    /// </summary>
    public string GetList(SizeListKind kind) => kind switch
    {
        SizeListKind.Bet => Bet,
        SizeListKind.Raise => Raise,
        _ => Donk
    };

    public void SetList(SizeListKind kind, string text)
    {
        switch (kind)
        {
            case SizeListKind.Bet:
                Bet = text;
                break;
            case SizeListKind.Raise:
                Raise = text;
                break;
            // Donk text is stored even when HasDonk is false, but ToSizes ignores it in that case.
            default:
                Donk = text;
                break;
        }
    }

    public SimResolverStreetSizes ToSizes() => new(
        SizeListText.FromField(Bet),
        SizeListText.FromField(Raise),
        HasDonk ? SizeListText.FromField(Donk) : null,
        AllIn);

    public static ValidationResult? ValidateBet(string? bet, ValidationContext context)
        => Validate(bet, SizeListKind.Bet, context);
    public static ValidationResult? ValidateRaise(string? raise, ValidationContext context)
        => Validate(raise, SizeListKind.Raise, context);
    public static ValidationResult? ValidateDonk(string? donk, ValidationContext context)
        => Validate(donk, SizeListKind.Donk, context);

    private static ValidationResult? Validate(string? sizes, SizeListKind kind, ValidationContext context)
    {
        string? problem = SizeListText.Problem(sizes, kind);
        if (problem is null) return ValidationResult.Success;
        // The cast reads Position and Street from the instance being validated. The message is the
        // position, the lowercase street and kind, then the problem.
        var self = (SimResolverStreetSizingViewModel)context.ObjectInstance;
        return new ValidationResult(
            $"{self.Position} {self.Street.ToString().ToLowerInvariant()} {kind.ToString().ToLowerInvariant()}: {problem}");
    }
}
