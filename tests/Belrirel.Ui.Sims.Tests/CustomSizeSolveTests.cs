using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Poker.Enums;

namespace Belrirel.Ui.Sims.Tests;

public class CustomSizeSolveTests
{
    [Fact]
    public void A_size_that_is_no_size_blocks_saving_and_the_mended_sizes_are_saved_under_the_trimmed_name()
    {
        var store = CustomSolveSizingStore.InMemory();
        var setup = new SimResolverSetup("sim", Guid.NewGuid(), "r:0:c", Street.Flop, "AsKdQh", 20, 90,
            [new("BB", true, null, [], store.Streets(true, Street.Flop)), new("BTN", false, null, [], store.Streets(false, Street.Flop))],
            store.Advanced);
        var solve = new CustomSizeSolveViewModel(null!, setup, null, null!, store);
        var dialog = new SavedSizingsDialogViewModel(store, solve);
        var flop = solve.Players[0].Streets[0];

        // "big" makes the bet list invalid. That disables Save, and the first error names the
        // player, the street and the bad token.
        flop.Bet = "33, big";
        // The padding is deliberate: the saved name must come out trimmed.
        dialog.Name = " Deep ";
        Assert.False(dialog.SaveCommand.CanExecute(null));
        Assert.Equal("BB flop bet: \"big\" is not a size.", solve.FirstError);

        // Mending the sizes makes the sizing valid again, so Execute saves.
        flop.Bet = "33, 75";
        dialog.SaveCommand.Execute(null);

        var saved = Assert.Single(store.SavedSizings);
        Assert.Equal("Deep", saved.Name);
        Assert.Equal("33, 75", saved.OutOfPosition[0].Bet);
    }
}
