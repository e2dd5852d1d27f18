/*
 * A dialog view model that names a drill configuration and writes it to the local database, either
 * updating its stored row or inserting it as a new copy. The user edits DrillConfigName, or
 * SuggestNameCommand fills in the suggested name, numbered until no other drill uses it. Both save
 * commands check for a duplicate name before writing. On success they set the result and close the
 * dialog, and ProduceResult reports that result. A clash sets DoesNameAlreadyExist, which shows
 * help text until the name is edited again.
 */
using System.CodeDom.Compiler;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.Models.Drills;
using Microsoft.EntityFrameworkCore;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public sealed partial class SaveCustomDrillViewModel : RequestViewModelBase<bool>
{
    private readonly IDbContextFactory<LocalDbContext> _dbContextFactory;
    private readonly DrillConfiguration _drillConfiguration;
    private readonly string? _suggestedName;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveDrillCommand), nameof(SaveAsCopyCommand))]
    [NotifyPropertyChangedFor(nameof(CanSuggestName))]
    private string? _drillConfigName;

    /// <summary>
    /// Holds the last name SuggestName produced, such as "Sprint (2)", so CanSuggestName turns
    /// false after that suggestion is applied, not only when the name equals the bare suggested
    /// name.
    /// </summary>
    private string? _appliedSuggestion;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(NameHelpText))]
    private bool _doesNameAlreadyExist;

    private bool _result;

    public SaveCustomDrillViewModel(
        IDbContextFactory<LocalDbContext> dbContextFactory,
        Data.Models.Drills.DrillConfiguration drillConfiguration,
        string? initialName = null,
        string? suggestedName = null,
        bool prefersCopy = false)
    {
        _dbContextFactory = dbContextFactory;
        _drillConfiguration = drillConfiguration;
        _suggestedName = suggestedName;
        // A non-empty Id means the drill already has a stored row. A copy is only preferred in
        // that case, and then the suggested name takes the place of the initial name.
        IsEditingSavedDrill = drillConfiguration.Id != Guid.Empty;
        PrefersCopy = prefersCopy && IsEditingSavedDrill;
        _drillConfigName = PrefersCopy ? suggestedName ?? initialName : initialName;
        Title = "Save drill";
    }

    public bool IsEditingSavedDrill { get; }
    public bool PrefersCopy { get; }
    public bool SavedAsCopy { get; private set; }

    /// <summary>
    /// Names are compared trimmed and ignoring case, so the suggested name "Sprint" against an
    /// entered "sprint " counts as the same and hides the suggestion.
    /// </summary>
    public bool CanSuggestName => _suggestedName is not null &&
                                  !IsSameName(DrillConfigName, _suggestedName) &&
                                  !IsSameName(DrillConfigName, _appliedSuggestion);

    public string ConfirmContent => IsEditingSavedDrill ? "Update" : "Save";

    public string? NameHelpText => DoesNameAlreadyExist ? "A drill with this name already exists." : null;

    public override bool ProduceResult() => _result;

    public bool CanSaveDrillName() => !string.IsNullOrWhiteSpace(DrillConfigName);

    private bool CanSaveAsCopy() => IsEditingSavedDrill && CanSaveDrillName();

    /// <summary>
    /// Any edit clears the duplicate warning until the next save attempt checks the name again.
    /// </summary>
    partial void OnDrillConfigNameChanged(string? value) => DoesNameAlreadyExist = false;

    [RelayCommand(CanExecute = nameof(CanSaveDrillName))]
    private Task SaveDrill() => SaveAsync(asCopy: false);

    [RelayCommand(CanExecute = nameof(CanSaveAsCopy))]
    private Task SaveAsCopy() => SaveAsync(asCopy: true);

    [RelayCommand]
    private async Task SuggestName()
    {
        if (_suggestedName is null)
        {
            return;
        }

        LocalDbContext dbContext = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(true);
        await using (dbContext.ConfigureAwait(true))
        {
            // When a copy is preferred, the excluded Id is Guid.Empty, so the drill's own stored
            // name also counts as taken.
            var ownId = PrefersCopy ? Guid.Empty : _drillConfiguration.Id;

            var takenNames = (await dbContext.DrillConfigs
                    .Where(c => c.Id != ownId)
                    .Select(c => c.Name)
                    .ToListAsync()
                    .ConfigureAwait(true))
                .Select(name => name.Trim())
                .ToHashSet(StringComparer.OrdinalIgnoreCase);

            var suggested = _suggestedName;
            var disambiguator = 2;
            // With "Sprint" and "Sprint (2)" already taken, the loop tries both and settles on
            // "Sprint (3)". Numbering starts at 2.
            while (takenNames.Contains(suggested))
            {
                suggested = $"{_suggestedName} ({disambiguator})";
                disambiguator++;
            }

            _appliedSuggestion = suggested;

            // _appliedSuggestion is set first, so CanSuggestName, which this assignment
            // re-evaluates, already sees the new name as applied.
            DrillConfigName = suggested;
        }
    }

    private static bool IsSameName(string? a, string? b)
        => a is not null && b is not null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

    private async Task SaveAsync(bool asCopy)
    {
        // The null-forgiving operator relies on CanSaveDrillName having enabled the command only
        // for a non-blank name.
        var formattedName = DrillConfigName!.Trim();
        var ownId = asCopy ? Guid.Empty : _drillConfiguration.Id;

        LocalDbContext dbContext = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(true);
        await using (dbContext.ConfigureAwait(true))
        {
            DoesNameAlreadyExist = await dbContext.DrillConfigs.AnyAsync(
                    c => c.Id != ownId && EF.Functions.Like(c.Name.Trim(), formattedName))
                .ConfigureAwait(true);

            if (!DoesNameAlreadyExist)
            {
                if (asCopy)
                {
                    // Clearing the identity, sync and date fields makes the entity look new, so
                    // the Add below inserts a separate row.
                    _drillConfiguration.Id = Guid.Empty;
                    _drillConfiguration.ServerConfigId = null;
                    _drillConfiguration.IsSynced = false;
                    _drillConfiguration.CreatedOn = default;
                    _drillConfiguration.LastPlayedOn = null;
                }

                _drillConfiguration.Name = formattedName;
                _drillConfiguration.UpdatedOn = DateTime.UtcNow;

                // Only an edit of a stored drill updates in place. New drills and copies are
                // inserted with CreatedOn equal to UpdatedOn.
                if (IsEditingSavedDrill && !asCopy)
                {
                    dbContext.DrillConfigs.Update(_drillConfiguration);
                }
                else
                {
                    _drillConfiguration.CreatedOn = _drillConfiguration.UpdatedOn;
                    await dbContext.DrillConfigs.AddAsync(_drillConfiguration).ConfigureAwait(true);
                }

                await dbContext.SaveChangesAsync().ConfigureAwait(true);

                // These are set only after SaveChangesAsync returns. If it throws, the result
                // stays false and the dialog stays open.
                SavedAsCopy = asCopy;
                _result = true;

                // The dialog closes after _result is set, so ProduceResult returns true.
                await TryClose().ConfigureAwait(true);
            }
        }
    }
}
