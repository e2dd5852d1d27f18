/*
 * Holds the advanced solver settings as editable text, checking each field through
 * ObservableValidator and its CustomValidation methods. SetSettings and SetTreeSettings format
 * numbers into the fields, and ToSettings and ToTreeSettings parse them back. Bet caps are bounded
 * by the MaxBetCap passed in at construction. Rake checks apply only while IncludeRake is on, so
 * toggling it re-runs them. HasTreeErrors covers only the tree fields.
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls.Dialogs;

namespace Belrirel.Ui.Features.SimResolver;

/// <summary>Draft rules behind Solve exactly.</summary>
public sealed partial class SimResolverAdvancedViewModel : ObservableValidator
{
    public SimResolverAdvancedViewModel(SimResolverAdvancedSettings settings)
    {
        // This must come before SetSettings, because setting the bet cap fields validates them at
        // once and ValidateBetCap reads MaxBetCap from this instance.
        MaxBetCap = settings.MaxBetCap;
        SetSettings(settings);
        // Setting a field to the value it already holds, such as "" to "", raises no change and so
        // no validation; this pass gives every field its errors up front.
        ValidateAllProperties();
    }

    public int MaxBetCap { get; }

    [ObservableProperty]
    private bool _includeRake;

    [ObservableProperty, NotifyDataErrorInfo,
     CustomValidation(typeof(SimResolverAdvancedViewModel), nameof(ValidateAllInThreshold))]
    private string _allInThresholdPercent = "";

    [ObservableProperty, NotifyDataErrorInfo,
     CustomValidation(typeof(SimResolverAdvancedViewModel), nameof(ValidateAllInBelowPotMultiple))]
    private string _allInBelowPotMultiple = "";

    [ObservableProperty, NotifyDataErrorInfo,
     CustomValidation(typeof(SimResolverAdvancedViewModel), nameof(ValidateMinimumBetSize))]
    private string _minimumBetSize = "";

    [ObservableProperty, NotifyDataErrorInfo,
     CustomValidation(typeof(SimResolverAdvancedViewModel), nameof(ValidateMergeSizes))]
    private string _mergeSizesPercent = "";

    [ObservableProperty, NotifyDataErrorInfo,
     CustomValidation(typeof(SimResolverAdvancedViewModel), nameof(ValidateBetCap))]
    private string _flopBetCap = "";

    [ObservableProperty, NotifyDataErrorInfo,
     CustomValidation(typeof(SimResolverAdvancedViewModel), nameof(ValidateBetCap))]
    private string _turnBetCap = "";

    [ObservableProperty, NotifyDataErrorInfo,
     CustomValidation(typeof(SimResolverAdvancedViewModel), nameof(ValidateBetCap))]
    private string _riverBetCap = "";

    [ObservableProperty, NotifyDataErrorInfo,
     CustomValidation(typeof(SimResolverAdvancedViewModel), nameof(ValidateRakePercent))]
    private string _rakePercent = "";

    [ObservableProperty, NotifyDataErrorInfo,
     CustomValidation(typeof(SimResolverAdvancedViewModel), nameof(ValidateRakeCap))]
    private string _rakeCapBb = "";

    /// <summary>
    /// Rake validators pass everything while rake is off, so their stored errors go stale when the
    /// toggle flips unless re-run here.
    /// </summary>
    partial void OnIncludeRakeChanged(bool value)
    {
        ValidateProperty(RakePercent, nameof(RakePercent));
        ValidateProperty(RakeCapBb, nameof(RakeCapBb));
    }

    public SimResolverAdvancedSettings ToSettings()
    {
        var tree = ToTreeSettings();
        // The tree values come from ToTreeSettings, where int.Parse throws on bet cap text that is
        // not an integer, so check HasTreeErrors first. The rake values are parsed leniently and
        // never throw.
        return new SimResolverAdvancedSettings(
            tree.AllInThresholdPercent,
            tree.AllInBelowPotMultiple,
            tree.MinimumBetSize,
            tree.MergeSizesPercent,
            tree.FlopBetCap,
            tree.TurnBetCap,
            tree.RiverBetCap,
            IncludeRake,
            MaxBetCap,
            ParseRake(RakePercent),
            ParseRake(RakeCapBb));
    }

    /// <summary>
    /// Rake fields are left out, so rake errors alone never report true here.
    /// </summary>
    public bool HasTreeErrors => new[]
        {
            nameof(AllInThresholdPercent),
            nameof(AllInBelowPotMultiple),
            nameof(MinimumBetSize),
            nameof(MergeSizesPercent),
            nameof(FlopBetCap),
            nameof(TurnBetCap),
            nameof(RiverBetCap)
        }.Any(property => GetErrors(property).Any());

    /// <summary>
    /// MinimumBetSize passes through as its raw text, not as a parsed number.
    /// </summary>
    public SimResolverTreeSettings ToTreeSettings() => new(
        SolverInputParser.ParseNumber(AllInThresholdPercent),
        SolverInputParser.ParseNumber(AllInBelowPotMultiple),
        MinimumBetSize,
        SolverInputParser.ParseNumber(MergeSizesPercent),
        int.Parse(FlopBetCap, CultureInfo.InvariantCulture),
        int.Parse(TurnBetCap, CultureInfo.InvariantCulture),
        int.Parse(RiverBetCap, CultureInfo.InvariantCulture));

    public void SetTreeSettings(SimResolverTreeSettings tree)
    {
        AllInThresholdPercent = Format(tree.AllInThresholdPercent);
        AllInBelowPotMultiple = Format(tree.AllInBelowPotMultiple);
        MinimumBetSize = tree.MinimumBetSize;
        MergeSizesPercent = Format(tree.MergeSizesPercent);
        FlopBetCap = Format(tree.FlopBetCap);
        TurnBetCap = Format(tree.TurnBetCap);
        RiverBetCap = Format(tree.RiverBetCap);
    }

    public void SetSettings(SimResolverAdvancedSettings settings)
    {
        // A null threshold or multiple shows as an empty field.
        AllInThresholdPercent = settings.AllInThresholdPercent is { } allInThreshold
            ? Format(allInThreshold)
            : "";
        AllInBelowPotMultiple = settings.AllInBelowPotMultiple is { } multiple
            ? Format(multiple)
            : "";
        MinimumBetSize = settings.MinimumBetSize;
        MergeSizesPercent = Format(settings.MergeSizesPercent);
        FlopBetCap = Format(settings.FlopBetCap);
        TurnBetCap = Format(settings.TurnBetCap);
        RiverBetCap = Format(settings.RiverBetCap);
        RakePercent = settings.RakePercent is { } rake ? Format(rake) : "";
        RakeCapBb = settings.RakeCapBb is { } cap ? Format(cap) : "";
        // Set last, so that if the flag changes, its handler re-checks the rake text assigned just
        // above.
        IncludeRake = settings.IncludeRake;
    }

    /// <summary>
    /// Empty or unparsable text becomes null, which ToSettings passes on as no rake value.
    /// </summary>
    private static double? ParseRake(string text)
        => SolverInputParser.TryParseNumber(text, out var value) ? value : null;

    private static bool IsRakeOff(ValidationContext context)
        => !((SimResolverAdvancedViewModel)context.ObjectInstance).IncludeRake;

    public static ValidationResult? ValidateRakePercent(string text, ValidationContext context)
    {
        // The pattern reads as (not > 0) or (> 100): 0 fails, 100 passes, 100.5 fails, and text
        // that does not parse fails too. All of this applies only while rake is on.
        if (!IsRakeOff(context)
            && (!SolverInputParser.TryParseNumber(text, out var rake) || rake is not > 0 or > 100))
            return new ValidationResult("Rake must be above 0 and at most 100%");
        return ValidationResult.Success;
    }

    public static ValidationResult? ValidateRakeCap(string text, ValidationContext context)
    {
        // An empty cap is allowed and means no cap, because ParseRake turns it into null.
        // Otherwise the value must lie from 0.01 to 10000, so 0.005 fails and 0.01 passes.
        if (!IsRakeOff(context)
            && !string.IsNullOrWhiteSpace(text)
            && (!SolverInputParser.TryParseNumber(text, out var cap) || cap is not >= 0.01 or > 10_000))
            return new ValidationResult(
                $"Rake cap must be from {0.01} to {10_000d}bb");
        return ValidationResult.Success;
    }

    public static ValidationResult? ValidateAllInThreshold(string text)
        => SolverInputParser.TryParseNumber(text, out var value) && value is > 0 and <= 100
            ? ValidationResult.Success
            : new ValidationResult("All-in threshold must be above 0 and at most 100%");

    public static ValidationResult? ValidateAllInBelowPotMultiple(string text)
        => SolverInputParser.TryParseNumber(text, out var value) && value > 0
            ? ValidationResult.Success
            : new ValidationResult("All-in pot multiple must be above 0");

    public static ValidationResult? ValidateMinimumBetSize(string text)
        => SolverInputParser.TryParseNumber(text, out var value) && value >= 1
            ? ValidationResult.Success
            : new ValidationResult("Minimum bet size must be at least 1bb");

    public static ValidationResult? ValidateMergeSizes(string text)
        => SolverInputParser.TryParseNumber(text, out var value) && value <= 100
            ? ValidationResult.Success
            : new ValidationResult("Merge sizes must be 0–100%");

    /// <summary>
    /// With NumberStyles.None, a sign, spaces, a decimal point or thousands separators all fail to
    /// parse. With MaxBetCap 4, "3" passes, while "5", "-1", " 3" and "3.0" fail.
    /// </summary>
    public static ValidationResult? ValidateBetCap(string text, ValidationContext context)
    {
        var maximum = ((SimResolverAdvancedViewModel)context.ObjectInstance).MaxBetCap;
        return int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out var cap)
            && cap >= 1 && cap <= maximum
                ? ValidationResult.Success
                : new ValidationResult($"Bet caps must be 1–{maximum}");
    }

    /// <summary>
    /// Invariant culture always writes "." as the decimal point whatever the user's locale,
    /// matching the invariant int.Parse used for bet caps.
    /// </summary>
    private static string Format(double value)
        => value.ToString(CultureInfo.InvariantCulture);
}
