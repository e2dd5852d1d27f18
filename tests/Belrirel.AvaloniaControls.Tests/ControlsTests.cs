using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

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
    public void Poker_table_places_six_players_pods_at_distinct_seats_on_the_table()
    {
        UserConfig.Settings ??= new UserSettings();
        var model = new PokerTableModel(false, false, new NullSoundPlayer());
        var table = new PokerTable { TableModel = model };
        var scope = new PresentationScope();
        scope.Initialize(table, null!, null!, new ServiceCollection().AddSingleton<ISoundPlayer>(new NullSoundPlayer()).BuildServiceProvider());
        var window = new Window { Width = 1240, Height = 800, Content = table };
        PresentationScope.SetScope(window, scope);
        window.Show();
        var stacks = new[] { AbsolutePosition.SB, AbsolutePosition.BB, AbsolutePosition.UTG, AbsolutePosition.HJ, AbsolutePosition.CO, AbsolutePosition.BTN }
            .ToDictionary(p => p, _ => 100f);

        _ = model.SetupTable(6, stacks, AbsolutePosition.BTN, [0.5f, 1f]);
        Dispatcher.UIThread.RunJobs();

        var canvas = table.FindControl<Canvas>("TableCanvas")!;
        var pods = Enumerable.Range(1, 10).Select(i => table.FindControl<PlayerPod>($"PlayerPod{i}")!).ToList();
        var seats = pods.Take(6).Select(p => new Avalonia.Point(CanvasPosition.GetCenterX(p)!.Value, CanvasPosition.GetCenterY(p)!.Value)).ToList();
        Assert.All(pods.Take(6), (p, i) => Assert.True(p.IsVisible && p.Player == model.Players[i] && p.Player.WasDealtIn));
        Assert.All(pods.Skip(6), p => Assert.False(p.IsVisible));
        Assert.Equal(6, seats.Distinct().Count());
        Assert.All(seats, s => Assert.True(s.X > 0 && s.X < canvas.Width && s.Y > 0 && s.Y < canvas.Height));
        Assert.Equal(seats.Max(s => s.Y), seats[0].Y);
    }

    [AvaloniaFact]
    public void Player_pod_shows_the_cards_of_a_player_who_already_holds_them()
    {
        var pod = new PlayerPod { Player = new PokerTablePlayer { Cards = ["As", "Kd"] } };

        Assert.Equal(("As", "Kd"), (pod.Card1, pod.Card2));
    }

    [AvaloniaFact]
    public void Opening_another_sizes_edit_then_saving_stores_the_first_edit_sorted()
    {
        var config = new OnDemandSolveConfig();
        var wizard = new BetSizingWizard { Configuration = config };

        wizard.IpTurnBetEditCommand.Execute(null);
        wizard.IpTurnBets[0].Value = "200";
        wizard.IpRiverBetEditCommand.Execute(null);
        wizard.SaveSizesCommand.Execute(null);

        Assert.Equal(["60", "120", "200"], OnDemandSolveConfig.ParsePresets(config.IpTurnBetPresetSizes).Select(p => p.Value));
    }

    [AvaloniaFact]
    public async Task Dialog_shown_through_the_layer_returns_the_chosen_result()
    {
        var layer = new DialogHostLayer();
        new Window { Content = layer }.Show();
        var prompt = new PromptViewModel(new PromptChoice("Yes", "No", "Cancel"), "Title", "Message");

        var shown = layer.ShowMediator(prompt);
        Assert.Single(layer.Children.OfType<DialogHost>());
        await prompt.PrimaryCommand.ExecuteAsync(null);
        await shown;

        Assert.Equal(PromptResult.Accepted, prompt.RequestResult);
        Assert.Empty(layer.Children);
    }

    [AvaloniaFact]
    public async Task Dialog_host_draws_a_backdrop_whose_click_cancels_the_prompt()
    {
        var layer = new DialogHostLayer();
        var window = new Window { Width = 800, Height = 600, Content = layer };
        window.Show();
        var prompt = new PromptViewModel(new PromptChoice("Yes", "No", "Cancel"), "Title", "Message");

        var shown = layer.ShowMediator(prompt);
        Dispatcher.UIThread.RunJobs();
        var host = Assert.Single(layer.Children.OfType<DialogHost>());
        var parts = host.GetVisualDescendants().Select(c => (c as Control)?.Name).ToList();
        Assert.Contains("PART_Skrim", parts);
        Assert.Contains("PART_ContentBorder", parts);
        // The prompt's SkrimAction is Cancel: a click beside the centred dialog cancels it.
        window.MouseDown(new Point(5, 5), MouseButton.Left);
        window.MouseUp(new Point(5, 5), MouseButton.Left);
        await shown;

        Assert.Equal(PromptResult.Canceled, prompt.RequestResult);
    }

    [AvaloniaFact]
    public void Padded_dialog_frame_clips_at_its_own_edge_so_its_rounded_corners_cut_none_of_its_content()
    {
        // As the drill table's solver-never prompt: a padded frame around a text and a button.
        var content = new StackPanel { Children = { new TextBlock { Text = "The solver would never Fold here." }, new Button { Content = "Try again" } } };
        var frame = new DialogFrame { Padding = new Thickness(24), Content = content };
        new Window { Width = 600, Height = 400, Content = frame }.Show();

        var clip = Assert.IsType<Border>(frame.Presenter!.GetVisualParent());
        var topLeft = content.TranslatePoint(default, clip)!.Value;
        var bottomRight = content.TranslatePoint(new Point(content.Bounds.Width, content.Bounds.Height), clip)!.Value;

        // Inset from the clip by its corner radius, the content lies clear of the rounded corners.
        Assert.True(clip.ClipToBounds && clip.CornerRadius.TopLeft > 0);
        Assert.True(topLeft.X >= clip.CornerRadius.TopLeft && topLeft.Y >= clip.CornerRadius.TopLeft, $"content at {topLeft}");
        Assert.True(bottomRight.X <= clip.Bounds.Width - clip.CornerRadius.BottomRight
                    && bottomRight.Y <= clip.Bounds.Height - clip.CornerRadius.BottomRight, $"content ends at {bottomRight} in {clip.Bounds.Size}");
    }

    [AvaloniaFact]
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
        var view = new NodeNavigation { Model = model };
        new Window { Content = view }.Show();
        Dispatcher.UIThread.RunJobs();
        var buttons = view.GetVisualDescendants().OfType<Button>().Where(b => b.Classes.Contains("child-node")).ToList();
        foreach (var id in new[] { "r:0:f", "r:0:c" })
        {
            var button = buttons.Single(b => ((ChildNodeDisplay)b.DataContext!).NodeId == id);
            button.Command!.Execute(button.CommandParameter);
        }

        Assert.Equal(["r:0:c"], selected);
        Assert.Equal(NodeNavigationSelectionAlertKind.NeverReached, Assert.Single(alerts).Kind);
    }

    [AvaloniaFact]
    public void After_the_tree_reloads_the_host_can_select_the_node_chosen_before()
    {
        var call = Node("r:0:c", ActionType.Call, Node("r:0:c:x", ActionType.Check));
        var root = Node("r:0", null, call);
        var selected = new List<string>();
        var model = new NodeNavigationModel { NodeSelectedCommand = new RelayCommand<string>(id => selected.Add(id!)) };
        model.PreflopNodes = [root, call, call.Children[0]];
        model.SelectChildNodeCommand.Execute(model.PreflopParentDisplayNodes.Single().Children.Single());

        model.PreflopNodes = [root, call, call.Children[0]];
        model.CurrentNodeId = "r:0:c";

        Assert.Equal(["r:0:c", "r:0:c"], selected);
    }

    [AvaloniaFact]
    public void Pointing_at_a_matrix_cell_makes_its_group_active_and_clicking_locks_it()
    {
        UserConfig.Settings ??= new UserSettings();
        var range = new RangeDisplay();
        var matrix = new ComboGroupMatrix
        {
            RangeDisplayModel = new PlayerRangeDisplayModel(PokerHelper.HandOrder.ToDictionary(combo => combo, _ => 1f)),
            [!ComboGroupMatrix.ActiveComboGroupProperty] = new Binding(nameof(RangeDisplay.ActiveComboGroup)) { Source = range },
            [!ComboGroupMatrix.LockedComboGroupProperty] = new Binding(nameof(RangeDisplay.LockedComboGroup)) { Source = range },
        };
        var combos = new ComboMatrix { [!ComboMatrix.ActiveComboGroupProperty] = new Binding(nameof(RangeDisplay.ActiveComboGroup)) { Source = range } };
        // 13 cells of 28 px: AKs is the first row's second cell, AKo the second row's first.
        var window = new Window { Width = 364, Height = 600, Content = new StackPanel { Children = { matrix, combos } } };
        window.Show();

        window.MouseMove(new Point(42, 14));
        Assert.Equal("AKs", range.ActiveComboGroup);
        window.MouseDown(new Point(14, 42), MouseButton.Left);
        window.MouseUp(new Point(14, 42), MouseButton.Left);
        window.MouseMove(new Point(42, 14));
        window.MouseMove(new Point(180, 590));
        Dispatcher.UIThread.RunJobs();

        // Leaving the matrix shows the locked group again: AKo's twelve combos, in three rows.
        Assert.Equal("AKo", range.LockedComboGroup);
        Assert.Equal("AKo", range.ActiveComboGroup);
        Assert.Equal(3 * 36, combos.Bounds.Height);
    }

    [AvaloniaFact]
    public void Table_action_button_draws_its_surface_and_a_click_beside_its_text_runs_its_command()
    {
        UserConfig.Settings ??= new UserSettings();
        PlayerStrategyOption? clicked = null;
        var buttons = new PokerActionButtons { ActionClickedCommand = new RelayCommand<PlayerStrategyOption>(o => clicked = o) };
        var window = new Window { Width = 600, Height = 200, Content = buttons };
        var scope = new PresentationScope();
        scope.Initialize(buttons, null!, null!, new ServiceCollection().AddSingleton<ISoundPlayer>(new NullSoundPlayer()).BuildServiceProvider());
        PresentationScope.SetScope(window, scope);
        window.Show();
        buttons.ActionOptions = [new(0, 1, 0, ActionType.Fold, "", ""), new(0, 1, 0, ActionType.Call, "", "")];
        Dispatcher.UIThread.RunJobs();

        var fold = buttons.FindControl<ActionButton>("foldButton")!;
        Assert.NotNull(Assert.IsType<ContentPresenter>(Assert.Single(fold.GetVisualChildren())).Background);
        // Near the bottom-left corner, well away from the centred "Fold".
        var corner = fold.TranslatePoint(new Point(8, fold.Bounds.Height - 8), window)!.Value;
        window.MouseDown(corner, MouseButton.Left);
        window.MouseUp(corner, MouseButton.Left);

        Assert.Equal(ActionType.Fold, clicked?.ActionType);
    }

    [AvaloniaFact]
    public void Quick_upward_flick_from_the_middle_detent_raises_the_sheet_to_its_largest()
    {
        // Square corners: the headless drawing stub cannot hit-test the rounded-top geometry.
        var sheet = new Sheet { CornerRadius = new CornerRadius(0) };
        var window = new Window { Width = 400, Height = 800, Content = sheet };
        window.Show();
        void Settle() // A snap animates for 300 ms of real time; each frame must be asked for.
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < 450)
            {
                sheet.InvalidateVisual();
                AvaloniaHeadlessPlatform.ForceRenderTimerTick();
                Dispatcher.UIThread.RunJobs();
                Thread.Sleep(5);
            }
        }
        _ = sheet.SnapToDetent(1);
        Settle();

        // From the 50% detent (a 400 px sheet), a quick 100 px drag up, released at once.
        window.MouseDown(new Point(200, 500), MouseButton.Left);
        window.MouseMove(new Point(200, 450));
        window.MouseMove(new Point(200, 400));
        window.MouseUp(new Point(200, 400), MouseButton.Left);
        Settle();

        Assert.Equal(720, sheet.GetVisualDescendants().OfType<Border>().Single(b => b.Name == "PART_Sheet").Height);
        Assert.True(sheet.IsSnappedToLongestDetent);
    }

    [Fact]
    public async Task A_cancelled_exclusive_operation_is_no_longer_running()
    {
        var operation = new ExclusiveOperation<double>((_, token) => Task.Delay(Timeout.Infinite, token));

        var run = operation.ExecuteAsync(1);
        operation.Cancel();

        Assert.False(await run);
        Assert.False(operation.IsRunning);
    }

    [Fact]
    public void Hand_filter_on_a_new_street_uses_the_new_board_categories()
    {
        UserConfig.Settings ??= new UserSettings();
        var range = new RangeDisplay();
        var combos = PokerHelper.HandOrder.ToDictionary(c => c, _ => 1f);
        var groups = PokerHelper.ComboGroupOrder.ToDictionary(g => g, _ => 1f);
        GameState Spot(params string[] board) => new("n", [new GamePlayer("hero", AbsolutePosition.BB, combos, groups, [], 100, 0, false, true, [])],
            [.. board], 1, 1, AbsolutePosition.BB, NodeType.Decision, null, new PlayerAction(ActionType.Check, 0, 1, 0), 1);

        range.UpdateFromGameState(Spot("Kh", "7d", "2c"));
        range.UpdateHandFilters([MadeHandValue.Set], [], HandFilterMode.And);
        range.UpdateFromGameState(Spot("Kh", "7d", "2c", "9s"));

        // Pocket nines make a set only on the turn; the filter must keep them.
        var nines = range.MadeHands[MadeHandValue.Set].Where(c => c[0] == '9' && c[2] == '9').ToList();
        Assert.Equal(3, nines.Count);
        Assert.All(nines, c => Assert.Equal(1f, range.FilteredRangeModel.ComboRangeWeights[c]));
    }

    [Fact]
    public void An_all_in_option_takes_the_all_in_colour()
    {
        UserConfig.Settings ??= new UserSettings();
        var colors = UserConfig.Settings.Colors;

        Assert.Equal(colors.MatrixColorAllin, PokerActionStyler.GetActionColor(ActionType.Bet, 0, true));
        Assert.Equal(colors.MatrixColorAllin, PokerActionStyler.GetActionColor(ActionType.Call, -1, true));
        Assert.Equal(colors.MatrixColorBets1, PokerActionStyler.GetActionColor(ActionType.Bet, 0, false));
    }

    private static NodeNavigationNode Node(string id, ActionType? action, params NodeNavigationNode[] children) =>
        new() { NodeId = id, Street = Street.Preflop, ActionType = action, PlayerPosition = AbsolutePosition.BTN, Children = [.. children] };
}
