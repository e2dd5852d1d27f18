using Poker.Enums;

namespace Belrirel.Ui.Features.SimResolver.Wizard;

/// <summary>One street's three size lists across both seats.</summary>
public sealed class WizardStreetViewModel
{
    public WizardStreetViewModel(Street street, IReadOnlyList<WizardPlayerSizesViewModel> players)
    {
        Street = street;
        Players = players;
    }

    public Street Street { get; }

    /// <summary>
    /// The Street member name as declared, with no formatting.
    /// </summary>
    public string Name => Street.ToString();

    /// <summary>Two cards, in the order the page stacks them.</summary>
    public IReadOnlyList<WizardPlayerSizesViewModel> Players { get; }
}
