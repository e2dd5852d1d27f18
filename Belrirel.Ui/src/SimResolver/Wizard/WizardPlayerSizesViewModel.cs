using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.SimResolver.Wizard;

/// <summary>One seat's card on a street, with a row per size list.</summary>
public sealed class WizardPlayerSizesViewModel
{
    public WizardPlayerSizesViewModel(SimResolverPlayerViewModel player, SimResolverStreetSizingViewModel sizing, bool isFirstPlayer,
        IRelayCommand copyToAllPlayers, Action<WizardSizeRowViewModel> editRow)
    {
        Player = player;
        Sizing = sizing;
        IsFirstPlayer = isFirstPlayer;
        CopyToAllPlayers = copyToAllPlayers;
        // Only a street with a donk option gets a Donk row. The order here sets the order the rows
        // are drawn in.
        IEnumerable<SizeListKind> kinds = sizing.HasDonk
            ? [SizeListKind.Bet, SizeListKind.Raise, SizeListKind.Donk]
            : [SizeListKind.Bet, SizeListKind.Raise];
        // Rows are built once, so a later change to HasDonk neither adds nor drops a row.
        Rows = kinds.Select(kind => new WizardSizeRowViewModel(sizing, kind, editRow)).ToList();
    }

    public SimResolverPlayerViewModel Player { get; }

    public SimResolverStreetSizingViewModel Sizing { get; }

    /// <summary>
    /// Whether the card shows the copy button. It copies out to every other player, so one
    /// card carries it for the page.
    /// </summary>
    public bool IsFirstPlayer { get; }

    public IRelayCommand CopyToAllPlayers { get; }

    public IReadOnlyList<WizardSizeRowViewModel> Rows { get; }
}
