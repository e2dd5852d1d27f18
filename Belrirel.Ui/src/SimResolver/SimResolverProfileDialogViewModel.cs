using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.Ui.Features.SimResolver;

/// <summary>Pick or build the solver profile a position plays.</summary>
/// <remarks>
/// <para>A profile is a set of per-action incentives — what the solver values FOLDING, CHECKING, CALLING and a
/// BET/RAISE at (see <see cref="SolverProfile"/>). The preset profiles and the saved ones sit in grids; editing the
/// incentives to values that fit no listed profile gives a Custom profile. Saved profiles (each keeping its name) come
/// from the run's <see cref="CustomSolveSizingStore"/>: they're selectable and deletable, and a Custom profile can be
/// saved to the store.</para>
/// <para>Resolves to the chosen <see cref="SolverProfile"/>, or a Custom profile built from the current incentives
/// when none is picked. Position-agnostic — the caller says which position the profile is for.</para>
/// </remarks>
public sealed partial class SimResolverProfileDialogViewModel : RequestViewModelBase<SolverProfile>
{
    // isReadingText stops a parsed value from echoing back into the text box it was typed in;
    // isApplyingProfile stops picking (or save-updating) a profile from re-matching it and clearing the pick.
    private readonly CustomSolveSizingStore? store;
    private readonly IInteractionService? interactionService;
    private bool isApplyingProfile;
    private SolverProfile? lastSaved; // the saved profile last picked, used to seed the save prompt
    private bool isReadingText;

    /// <summary>
    /// Both selections feed Selected, so each change re-raises IsSaveOffered and the save command's
    /// CanExecute.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsSaveOffered))]
    [NotifyCanExecuteChangedFor(nameof(SaveAsProfileCommand))]
    private SimResolverPresetViewModel? selectedPreset;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsSaveOffered))]
    [NotifyCanExecuteChangedFor(nameof(SaveAsProfileCommand))]
    private SimResolverPresetViewModel? selectedSaved;

    [ObservableProperty]
    private double fold;

    [ObservableProperty]
    private double check;

    [ObservableProperty]
    private double call;

    [ObservableProperty]
    private double betRaise;

    [ObservableProperty]
    private string foldText;

    [ObservableProperty]
    private string checkText;

    [ObservableProperty]
    private string callText;

    [ObservableProperty]
    private string betRaiseText;

    public SimResolverProfileDialogViewModel(string position, SolverProfile profile,
        CustomSolveSizingStore? store = null, IInteractionService? interactionService = null)
    {
        this.store = store;
        this.interactionService = interactionService;
        Title = $"{position} profile";
        Presets = SolverProfile.Presets.Select(p => new SimResolverPresetViewModel(p)).ToList();
        Saved = new(store?.SavedProfiles.Select(ToSavedItem) ?? []);

        // Backing fields are set directly so no change handler runs before all four values and
        // texts exist; a handler would otherwise call MatchProfile on half-filled incentives.
        fold = profile.Incentives.Fold;
        check = profile.Incentives.Check;
        call = profile.Incentives.Call;
        betRaise = profile.Incentives.BetRaise;
        foldText = FormatIncentive(fold);
        checkText = FormatIncentive(check);
        callText = FormatIncentive(call);
        betRaiseText = FormatIncentive(betRaise);

        // A saved profile equal to the one passed in wins over matching by incentives. Setting the
        // field skips OnSelectedSavedChanged, so Apply doesn't rewrite values that already fit.
        var saved = Saved.FirstOrDefault(item => item.Profile == profile);
        if (saved is not null)
            (selectedSaved, lastSaved) = (saved, saved.Profile);
        else
            MatchProfile();
    }

    public IReadOnlyList<SimResolverPresetViewModel> Presets { get; }

    public ObservableCollection<SimResolverPresetViewModel> Saved { get; }

    /// <summary>True when there's a store to save into and a service to show the save prompt.</summary>
    public bool CanSaveProfiles => store is not null && interactionService is not null;

    /// <summary>True when there are saved profiles to list.</summary>
    public bool HasSaved => Saved.Count > 0;

    /// <summary>True when saving is possible and the current settings fit no listed profile — only then is "+ Save as profile…" offered.</summary>
    public bool IsSaveOffered => CanSaveProfiles && Selected is null;

    /// <summary>The preset or saved profile currently picked, if any.</summary>
    private SimResolverPresetViewModel? Selected => SelectedPreset ?? SelectedSaved;

    private SolverIncentives Incentives => new(Fold, Check, Call, BetRaise);

    partial void OnSelectedPresetChanged(SimResolverPresetViewModel? value)
    {
        if (value is null)
            return;
        // Clearing the other grid's pick re-enters its change handler with null, which returns at
        // once. lastSaved is cleared so the save prompt isn't seeded from an older saved pick.
        SelectedSaved = null;
        lastSaved = null;
        Apply(value.Profile);
    }

    partial void OnSelectedSavedChanged(SimResolverPresetViewModel? value)
    {
        if (value is null)
            return;
        SelectedPreset = null;
        lastSaved = value.Profile;
        Apply(value.Profile);
    }

    partial void OnFoldChanged(double value)
    {
        // When the value came from this box's text, the text is left as typed. Any other change
        // re-renders it, e.g. 0.123456 shows as "0.1235".
        if (!isReadingText)
            FoldText = FormatIncentive(value);
        MatchProfile();
    }

    partial void OnCheckChanged(double value)
    {
        if (!isReadingText)
            CheckText = FormatIncentive(value);
        MatchProfile();
    }

    partial void OnCallChanged(double value)
    {
        if (!isReadingText)
            CallText = FormatIncentive(value);
        MatchProfile();
    }

    partial void OnBetRaiseChanged(double value)
    {
        if (!isReadingText)
            BetRaiseText = FormatIncentive(value);
        MatchProfile();
    }

    partial void OnFoldTextChanged(string value) => ReadText(value, incentive => Fold = incentive);

    partial void OnCheckTextChanged(string value) => ReadText(value, incentive => Check = incentive);

    partial void OnCallTextChanged(string value) => ReadText(value, incentive => Call = incentive);

    partial void OnBetRaiseTextChanged(string value) => ReadText(value, incentive => BetRaise = incentive);

    /// <summary>Show the profile's numbers in the boxes, without treating the move as a new match.</summary>
    private void Apply(SolverProfile profile)
    {
        // While set, MatchProfile returns early, so the four separate writes can't clear or swap
        // the pick on an in-between combination.
        isApplyingProfile = true;
        Fold = profile.Incentives.Fold;
        Check = profile.Incentives.Check;
        Call = profile.Incentives.Call;
        BetRaise = profile.Incentives.BetRaise;
        isApplyingProfile = false;
    }

    /// <summary>Set a value parsed from a box's text without echoing the tidied form back into that box (which would move its caret).</summary>
    private void ReadText(string text, Action<double> set)
    {
        isReadingText = true;
        set(ParseIncentive(text));
        isReadingText = false;
    }

    /// <summary>Re-render each box's text from its parsed value.</summary>
    public void TidyIncentiveTexts()
    {
        FoldText = FormatIncentive(Fold);
        CheckText = FormatIncentive(Check);
        CallText = FormatIncentive(Call);
        BetRaiseText = FormatIncentive(BetRaise);
    }

    /// <summary>Parse a box's text into a number; anything that isn't a number reads as zero. Accepts a leading sign and a comma for the decimal point.</summary>
    public static double ParseIncentive(string? text)
    {
        const NumberStyles flags = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;
        // Null, blank or non-numeric text parses as 0. No thousands separator or exponent is
        // allowed, so "1,000" reads as 1 and "1e3" as 0. "−1,5" becomes "-1.5", giving -1.5.
        var cleaned = text?.Trim().Replace(',', '.').Replace('−', '-');
        return double.TryParse(cleaned, flags, CultureInfo.InvariantCulture, out var value) ? value : 0;
    }

    /// <summary>Shows a number in a column's box: up to four decimals, invariant digits, plain (no " BB").</summary>
    private static string FormatIncentive(double value) => value.ToString("0.####", CultureInfo.InvariantCulture);

    private void MatchProfile()
    {
        if (isApplyingProfile)
            return;
        var incentives = Incentives;
        // A pick that still fits is kept, so a saved profile whose incentives equal a preset's
        // doesn't jump to the preset.
        if (Selected?.Profile.Incentives == incentives) // still the picked profile
            return;
        // Presets are searched before saved profiles, so incentives that fit both pick the preset.
        var exact = Presets.FirstOrDefault(p => p.Profile.Incentives == incentives);
        if (exact is not null)
            SelectedPreset = exact;
        else if (Saved.FirstOrDefault(p => p.Profile.Incentives == incentives) is { } named)
            SelectedSaved = named;
        else
            (SelectedPreset, SelectedSaved) = (null, null); // Custom
    }

    [RelayCommand(CanExecute = nameof(IsSaveOffered))]
    private async Task SaveAsProfile()
    {
        if (store is null || interactionService is null)
            return;
        // Seed the save prompt with the saved profile last picked, while it is still listed;
        // otherwise the prompt names the profile afresh.
        var seed = lastSaved is not null && FindSaved(lastSaved.Name) is not null ? lastSaved : null;
        // Nothing is listed when the prompt gives no profile back.
        if (await interactionService.RequestAsync<SolverProfile>(new SaveSolverProfileDialogViewModel(store, Incentives, seed), DialogPlacements.SheetOnSmall) is { } saved)
            AddSaved(saved);
    }

    /// <summary>Lists the saved <paramref name="profile"/> (replacing the entry with the same name, if any) and picks it.</summary>
    private void AddSaved(SolverProfile profile)
    {
        var item = ToSavedItem(profile);
        // Names are compared with SolverProfile.IsNamed, not by equality.
        var existing = FindSaved(profile.Name);
        if (existing is not null)
            Saved[Saved.IndexOf(existing)] = item; // update in place so the profile keeps its grid position
        else
            Saved.Add(item);
        // Picking the item runs OnSelectedSavedChanged, which records it as lastSaved. It also
        // makes Selected non-null, which disables the save command.
        SelectedSaved = item;
        // HasSaved reads the collection's count, so it is raised by hand after every add or
        // remove.
        OnPropertyChanged(nameof(HasSaved));
    }

    /// <summary>Deletes a saved profile from the page and the run's saved profiles.</summary>
    private void Delete(SimResolverPresetViewModel item)
    {
        // When no store is given, the profile only leaves the list.
        var wasSelected = SelectedSaved == item;
        store?.DeleteProfile(item.Profile.Name);
        Saved.Remove(item);
        if (wasSelected)
        {
            // The pick is cleared before re-matching; otherwise MatchProfile's still-picked check
            // would keep the deleted item. The incentives stay, so they match a preset, another
            // saved profile, or become Custom.
            SelectedSaved = null;
            MatchProfile();
        }
        OnPropertyChanged(nameof(HasSaved));
    }

    private SimResolverPresetViewModel ToSavedItem(SolverProfile profile) =>
        new(profile, Delete);

    private SimResolverPresetViewModel? FindSaved(string name) =>
        Saved.FirstOrDefault(item => SolverProfile.IsNamed(item.Profile.Name, name));

    [RelayCommand]
    private Task Done() => TryClose();

    /// <summary>
    /// With nothing picked, the result is a Custom profile built from the current incentives.
    /// </summary>
    public override SolverProfile ProduceResult() => Selected?.Profile ?? SolverProfile.Custom(Incentives);
}
