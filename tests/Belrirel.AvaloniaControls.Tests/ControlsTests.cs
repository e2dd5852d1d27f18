using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.Ui.Shared.Dialogs;
using CommunityToolkit.Mvvm.Input;
using Poker.Enums;

namespace Belrirel.AvaloniaControls.Tests;

public class ControlsTests
{
    [Fact]
    public async Task Table_model_seats_six_players_with_the_button_and_folds_missing_stacks()
    {
        var table = new PokerTableModel(false, false, new NullSoundPlayer());
        var stacks = new Dictionary<AbsolutePosition, float>
        {
            [AbsolutePosition.SB] = 100, [AbsolutePosition.BB] = 100, [AbsolutePosition.UTG] = 100,
            [AbsolutePosition.HJ] = 100, [AbsolutePosition.BTN] = 80,
        };

        await table.SetupTable(6, stacks, AbsolutePosition.SB, [0.5f, 1f]);

        Assert.Equal(6, table.Players.Count(p => p.WasDealtIn));
        Assert.Equal(AbsolutePosition.BTN, table.Players[table.DealerButtonSeatPosition].AbsolutePosition);
        Assert.Equal("FOLDED", table.Players.Single(p => p.AbsolutePosition == AbsolutePosition.CO).Username);
        Assert.All(table.Players.Where(p => p.WasDealtIn), p => Assert.True(p.HasReceivedCard2));
    }

    [AvaloniaFact]
    public async Task Dialog_shown_through_the_layer_returns_the_chosen_result()
    {
        var layer = new DialogHostLayer();
        new Window { Content = layer }.Show();
        var prompt = new PromptViewModel(new PromptChoice("Yes", "No", "Cancel"), "Title", "Message");

        var shown = layer.ShowMediator(prompt);
        Assert.Single(layer.Children.OfType<DialogHost>());
        await prompt.AcceptCommand.ExecuteAsync(null);
        await shown;

        Assert.Equal(PromptResult.Accepted, prompt.RequestResult);
        Assert.Empty(layer.Children);
    }

    [Fact]
    public void Selecting_a_child_node_raises_it_and_a_dead_one_only_alerts()
    {
        var call = Node("r:0:c", ActionType.Call, Node("r:0:c:x", ActionType.Check));
        var fold = Node("r:0:f", ActionType.Fold);
        var root = Node("r:0", null, call, fold);
        var selected = new List<string>();
        var alerts = new List<NodeNavigationSelectionAlert>();
        var model = new NodeNavigationModel
        {
            NodeSelectedCommand = new RelayCommand<string>(id => selected.Add(id!)),
            SelectionAlertCommand = new RelayCommand<NodeNavigationSelectionAlert>(a => alerts.Add(a!)),
        };

        model.PreflopNodes = [root, call, fold, call.Children[0]];
        var children = model.PreflopParentDisplayNodes.Single().Children;
        model.SelectChildNodeCommand.Execute(children.Single(c => c.NodeId == "r:0:f"));
        model.SelectChildNodeCommand.Execute(children.Single(c => c.NodeId == "r:0:c"));

        Assert.Equal(["r:0:c"], selected);
        Assert.Equal(NodeNavigationSelectionAlertKind.NeverReached, Assert.Single(alerts).Kind);
    }

    private static NodeNavigationNode Node(string id, ActionType? action, params NodeNavigationNode[] children) =>
        new() { NodeId = id, Street = Street.Preflop, ActionType = action, PlayerPosition = AbsolutePosition.BTN, Children = [.. children] };
}
