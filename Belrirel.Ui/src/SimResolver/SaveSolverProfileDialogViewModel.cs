/*
 * Collects a name and an optional description for the given incentives and shows them as read-only
 * chips. Save builds a SolverProfile from the trimmed text and the stored incentives, hands it to
 * the store, then closes. ProduceResult returns that profile, or null if Save never ran. Each name
 * change re-raises the button text, help text, error flag and the command's CanExecute.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.SimResolver.Services;

namespace Belrirel.Ui.Features.SimResolver;

/// <summary>
/// Popup for naming and saving the current incentives as a profile — the
/// "what did I click?" receipt shows the values before committing.
/// Typing an existing name turns the primary into "Replace".
/// </summary>
public sealed partial class SaveSolverProfileDialogViewModel : RequestViewModelBase<SolverProfile>
{
    public const int NameMaxLength = 30;
    public const int DescriptionMaxLength = 120;

    private readonly CustomSolveSizingStore _store;
    private readonly SolverIncentives _incentives;
    /// <summary>
    /// Stays null until Save runs, so closing the dialog any other way yields a null result.
    /// </summary>
    private SolverProfile? _saved;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(SaveText)),
     NotifyPropertyChangedFor(nameof(NameHelpText)), NotifyPropertyChangedFor(nameof(HasNameError)),
     NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private string _name;

    [ObservableProperty]
    private string _description;

    public SaveSolverProfileDialogViewModel(
        CustomSolveSizingStore store, SolverIncentives incentives, SolverProfile? editing = null)
    {
        _store = store;
        _incentives = incentives;
        // When editing, the name is prefilled, so if the store still holds that profile the button
        // starts out as "Replace".
        _name = editing?.Name ?? "";
        _description = editing?.Description ?? "";
        Title = "Save profile";

        // Receipt (display only) — reuses the dropdown's plain-English wording.
        Chips = new SimResolverPresetViewModel(new SolverProfile("", incentives, null), null).Chips;
    }

    public IReadOnlyList<SimResolverIncentiveChip> Chips { get; }

    /// <summary>
    /// Rechecked against the store on every read; matching goes through SolverProfile.IsNamed
    /// rather than plain string equality.
    /// </summary>
    private bool IsTaken => _store.SavedProfiles.Any(p => SolverProfile.IsNamed(p.Name, Name));

    public string SaveText => IsTaken ? "Replace" : "Save";

    /// <summary>Built-in names are reserved.</summary>
    public bool HasNameError => SolverProfile.IsReservedName(Name);

    /// <summary>
    /// The reserved-name error takes precedence over the replace notice, and null shows no help
    /// line.
    /// </summary>
    public string? NameHelpText => HasNameError
        ? $"“{Name.Trim()}” is a built-in profile. Pick another name."
        : IsTaken ? "Saving replaces your profile with this name." : null;

    /// <summary>
    /// Whitespace-only names are blocked here as well as reserved ones.
    /// </summary>
    private bool CanSave() => !string.IsNullOrWhiteSpace(Name) && !HasNameError;

    [RelayCommand(CanExecute = nameof(CanSave))]
    private Task Save()
    {
        // A description that is blank after trimming is stored as null rather than as an empty
        // string.
        var description = Description.Trim();
        _saved = new SolverProfile(
            Name.Trim(), _incentives, description.Length > 0 ? description : null);
        _store.SaveProfile(_saved);
        return TryClose();
    }

    public override SolverProfile? ProduceResult() => _saved;
}
