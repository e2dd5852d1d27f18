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
        // One per street the player is sized on.
        foreach (var child in Players.SelectMany(x => x.Streets))
            yield return child;
        // Advanced is optional; when null it adds nothing.
        if (Advanced is not null) yield return Advanced;
    }

    /// <summary>The first problem anywhere in the form, in the order above; null while it has none.</summary>
    public string? FirstError =>
        Validators().SelectMany(validator => validator.GetErrors()).FirstOrDefault()?.ErrorMessage;

    /// <summary>
    /// Both seats' sizes and the tree settings under <paramref name="name"/>; null while a size
    /// list or a tree setting has an error. Rake is not part of a saved sizing.
    /// </summary>
    public SimResolverSavedSizing? ToSavedSizing(string name)
    {
        if (Players.SelectMany(player => player.Streets).Any(street => street.HasErrors) || Advanced.HasTreeErrors)
            return null;
        return new SimResolverSavedSizing(
            name.Trim(), StartStreet, SeatSizes(isOutOfPosition: true), SeatSizes(isOutOfPosition: false),
            Advanced.ToTreeSettings());
    }

    private IReadOnlyList<SimResolverStreetSizes> SeatSizes(bool isOutOfPosition) =>
        Players.FirstOrDefault(player => player.IsOutOfPosition == isOutOfPosition)?.Streets
            .Select(street => street.ToSizes()).ToList() ?? [];
}
