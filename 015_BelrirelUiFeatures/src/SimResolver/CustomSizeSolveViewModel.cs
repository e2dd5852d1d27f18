using System.ComponentModel.DataAnnotations;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Core.Solving;
using Belrirel.Core.Solving.Interfaces;
using Poker.Enums;

namespace Belrirel.Ui.Features.SimResolver;
public sealed partial class CustomSizeSolveViewModel : ObservableValidator
{
    /// <summary>
    /// Lazily yields every validator to check: this view model, each player's sizing editors, then
    /// Advanced.
    /// </summary>
    private IEnumerable<ObservableValidator> Validators()
    {
        yield return this;
        // Seven per player: initial, then turn and river bet, donk and raise sizes.
        foreach (var child in Players.SelectMany(x => new SimResolverStreetSizingViewModel[]
                 {
                     x.InitialSizing,
                     x.TurnBetSizes, x.TurnDonkBetSizes, x.TurnRaiseSizes,
                     x.RiverBetSizes, x.RiverDonkBetSizes, x.RiverRaiseSizes
                 }))
            yield return child;
        // Advanced is optional; when null it adds nothing.
        if (Advanced is not null) yield return Advanced;
    }
}
