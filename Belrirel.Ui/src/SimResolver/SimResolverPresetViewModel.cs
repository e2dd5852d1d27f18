namespace Belrirel.Ui.Features.SimResolver;

using System.Globalization;
using CommunityToolkit.Mvvm.Input;

/// <summary>A solver profile saved for reuse, shown read-only in the preset picker.</summary>
public sealed partial class SimResolverPresetViewModel
{
    private readonly Action<SimResolverPresetViewModel>? _delete;

    /// <param name="profile">The saved profile.</param>
    /// <param name="delete">Removes the profile from the saved set; <see langword="null"/> where the set is fixed.</param>
    public SimResolverPresetViewModel(SolverProfile profile, Action<SimResolverPresetViewModel>? delete = null)
    {
        Profile = profile;
        // With no delete action, IsDeletable is false and Delete does nothing.
        _delete = delete;
        var incentives = profile.Incentives;
        var chips = new List<SimResolverIncentiveChip>();
        // Chips follow a fixed order of Fold, Check, Call, Bet, and BetRaise is labelled "Bet".
        AddChip(chips, "Fold", incentives.Fold);
        AddChip(chips, "Check", incentives.Check);
        AddChip(chips, "Call", incentives.Call);
        AddChip(chips, "Bet", incentives.BetRaise);
        Chips = chips;
    }

    /// <summary>The profile this row stands for — what picking it assigns.</summary>
    public SolverProfile Profile { get; }

    /// <summary>The profile's non-zero incentive values; empty where all are zero.</summary>
    public IReadOnlyList<SimResolverIncentiveChip> Chips { get; }

    /// <summary>A fixed set offers no delete.</summary>
    public bool IsDeletable => _delete is not null;

    /// <summary>The profile has a description to show.</summary>
    public bool HasDescription => !string.IsNullOrWhiteSpace(Profile.Description);

    /// <summary>The tooltip of the delete button: the profile it removes.</summary>
    public string DeleteTip => "Delete " + Profile.Name;

    /// <summary>Removes this profile from the saved set.</summary>
    [RelayCommand]
    private void Delete() => _delete?.Invoke(this);

    /// <summary>A zero value shows no chip.</summary>
    private static void AddChip(List<SimResolverIncentiveChip> chips, string action, double value)
    {
        // Zero is skipped, so an all-zero profile shows no chips.
        if (value != 0)
        {
            // The first section adds "+" and the second supplies the "−" sign, with at most two
            // decimals: 2 gives "+2", −1.5 gives "−1.5" and 0.333 gives "+0.33". The invariant
            // culture keeps "." as the separator.
            chips.Add(new SimResolverIncentiveChip(action, value.ToString("+0.##;−0.##", CultureInfo.InvariantCulture), value > 0));
        }
    }
}
