using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The properties the code-built strip in NodeNavigation.axaml.cs binds, and its templates: one
/// column of parent nodes per street, each parent a button over its child-node buttons.
/// </summary>
public partial class NodeNavigation : UserControl
{
    public static readonly StyledProperty<NodeNavigationModel?> ModelProperty =
        AvaloniaProperty.Register<NodeNavigation, NodeNavigationModel?>(nameof(Model));

    public static readonly StyledProperty<bool> IsLoadingProperty =
        AvaloniaProperty.Register<NodeNavigation, bool>(nameof(IsLoading));

    public static readonly StyledProperty<bool> ShowingCardsProperty =
        AvaloniaProperty.Register<NodeNavigation, bool>(nameof(ShowingCards), true);

    public static readonly StyledProperty<bool> DisableDeadNodesProperty =
        AvaloniaProperty.Register<NodeNavigation, bool>(nameof(DisableDeadNodes));

    public static readonly StyledProperty<bool> MarkDeadNodeProperty =
        AvaloniaProperty.Register<NodeNavigation, bool>(nameof(MarkDeadNode), true);

    public static readonly StyledProperty<ICommand?> ResetCommandProperty =
        AvaloniaProperty.Register<NodeNavigation, ICommand?>(nameof(ResetCommand));

    public static readonly StyledProperty<bool> IsReportButtonVisibleProperty =
        AvaloniaProperty.Register<NodeNavigation, bool>(nameof(IsReportButtonVisible));

    public static readonly StyledProperty<ICommand?> ReportCommandProperty =
        AvaloniaProperty.Register<NodeNavigation, ICommand?>(nameof(ReportCommand));

    public static readonly StyledProperty<bool> IsFlopSolveButtonVisibleProperty =
        AvaloniaProperty.Register<NodeNavigation, bool>(nameof(IsFlopSolveButtonVisible));

    public static readonly StyledProperty<bool> IsFlopSolveLockedProperty =
        AvaloniaProperty.Register<NodeNavigation, bool>(nameof(IsFlopSolveLocked));

    public static readonly StyledProperty<ICommand?> FlopSolveCommandProperty =
        AvaloniaProperty.Register<NodeNavigation, ICommand?>(nameof(FlopSolveCommand));

    public static readonly StyledProperty<bool> IsEditFlopSolveButtonVisibleProperty =
        AvaloniaProperty.Register<NodeNavigation, bool>(nameof(IsEditFlopSolveButtonVisible));

    public static readonly StyledProperty<ICommand?> EditFlopSolveCommandProperty =
        AvaloniaProperty.Register<NodeNavigation, ICommand?>(nameof(EditFlopSolveCommand));

    public static readonly StyledProperty<bool> IsTurnReportButtonVisibleProperty =
        AvaloniaProperty.Register<NodeNavigation, bool>(nameof(IsTurnReportButtonVisible));

    public static readonly StyledProperty<ICommand?> TurnReportCommandProperty =
        AvaloniaProperty.Register<NodeNavigation, ICommand?>(nameof(TurnReportCommand));

    public static readonly StyledProperty<bool> IsTurnReportOpenProperty =
        AvaloniaProperty.Register<NodeNavigation, bool>(nameof(IsTurnReportOpen));

    public NodeNavigation()
    {
        InitializeComponent();
    }

    public NodeNavigationModel? Model { get => GetValue(ModelProperty); set => SetValue(ModelProperty, value); }
    public bool IsLoading { get => GetValue(IsLoadingProperty); set => SetValue(IsLoadingProperty, value); }
    public bool ShowingCards { get => GetValue(ShowingCardsProperty); set => SetValue(ShowingCardsProperty, value); }
    public bool DisableDeadNodes { get => GetValue(DisableDeadNodesProperty); set => SetValue(DisableDeadNodesProperty, value); }
    public bool MarkDeadNode { get => GetValue(MarkDeadNodeProperty); set => SetValue(MarkDeadNodeProperty, value); }
    public ICommand? ResetCommand { get => GetValue(ResetCommandProperty); set => SetValue(ResetCommandProperty, value); }
    public bool IsReportButtonVisible { get => GetValue(IsReportButtonVisibleProperty); set => SetValue(IsReportButtonVisibleProperty, value); }
    public ICommand? ReportCommand { get => GetValue(ReportCommandProperty); set => SetValue(ReportCommandProperty, value); }
    public bool IsFlopSolveButtonVisible { get => GetValue(IsFlopSolveButtonVisibleProperty); set => SetValue(IsFlopSolveButtonVisibleProperty, value); }
    public bool IsFlopSolveLocked { get => GetValue(IsFlopSolveLockedProperty); set => SetValue(IsFlopSolveLockedProperty, value); }
    public ICommand? FlopSolveCommand { get => GetValue(FlopSolveCommandProperty); set => SetValue(FlopSolveCommandProperty, value); }
    public bool IsEditFlopSolveButtonVisible { get => GetValue(IsEditFlopSolveButtonVisibleProperty); set => SetValue(IsEditFlopSolveButtonVisibleProperty, value); }
    public ICommand? EditFlopSolveCommand { get => GetValue(EditFlopSolveCommandProperty); set => SetValue(EditFlopSolveCommandProperty, value); }
    public bool IsTurnReportButtonVisible { get => GetValue(IsTurnReportButtonVisibleProperty); set => SetValue(IsTurnReportButtonVisibleProperty, value); }
    public ICommand? TurnReportCommand { get => GetValue(TurnReportCommandProperty); set => SetValue(TurnReportCommandProperty, value); }
    public bool IsTurnReportOpen { get => GetValue(IsTurnReportOpenProperty); set => SetValue(IsTurnReportOpenProperty, value); }

    private static ITemplate<Panel?> BuildNodeNavItemsPanelTemplate() =>
        new FuncTemplate<Panel?>(() => new StackPanel { Orientation = Orientation.Horizontal, Spacing = 10 });

    private static ITemplate<Panel?> BuildFlopCardsPanelTemplate() =>
        new FuncTemplate<Panel?>(() => new StackPanel { Orientation = Orientation.Horizontal, Spacing = 3, ClipToBounds = false });

    /// <summary>A flop card; the item is the card text.</summary>
    private static IDataTemplate BuildFlopCardTemplate() =>
        new FuncDataTemplate<string>((_, _) => CreateBoardCard("."));

    /// <summary>
    /// A parent node: the acting player and the action taken to reach it (a button that walks back
    /// to it), over its child-node buttons.
    /// </summary>
    private IDataTemplate BuildNodeNavItemTemplate() => new FuncDataTemplate<ParentNodeDisplay>((_, _) =>
    {
        var header = new ClearButton { HorizontalAlignment = HorizontalAlignment.Stretch, FontSize = 12 };
        header.Bind(Button.CommandProperty, new Binding(ModelProperty.Name + ".ActivateParentNodeCommand") { Source = this });
        header.Bind(Button.CommandParameterProperty, new Binding());
        header.BindClass("selected", new Binding(nameof(ParentNodeDisplay.IsActiveParentNode)), null!);
        var name = new TextBlock { FontWeight = Avalonia.Media.FontWeight.SemiBold };
        name.Bind(TextBlock.TextProperty, new Binding(nameof(ParentNodeDisplay.PlayerName)));
        var text = new TextBlock { Opacity = 0.7 };
        text.Bind(TextBlock.TextProperty, new Binding(nameof(ParentNodeDisplay.Text)));
        header.Content = new StackPanel { Children = { name, text } };

        var children = new ItemsControl { ItemTemplate = (IDataTemplate)Resources["ChildNodeTemplate"]! };
        children.Bind(ItemsControl.ItemsSourceProperty, new Binding(nameof(ParentNodeDisplay.Children)));
        return new StackPanel { MinWidth = 90, Spacing = 2, Children = { header, children } };
    });

    /// <summary>A child node: a button that selects the action, styled by the node's state.</summary>
    private IDataTemplate BuildChildNodeTemplate() => new FuncDataTemplate<ChildNodeDisplay>((_, _) =>
    {
        var button = new ClearButton { MinHeight = 0, Padding = new Thickness(5), FontSize = 12, HorizontalAlignment = HorizontalAlignment.Stretch };
        button.Classes.Add("child-node");
        button.BindClass("disable-dead-nodes", new Binding(DisableDeadNodesProperty.Name) { Source = this }, null!);
        var deadNode = new MultiBinding { Converter = BoolConverters.And };
        deadNode.Bindings.Add(new Binding(nameof(ChildNodeDisplay.IsDeadNode)));
        deadNode.Bindings.Add(new Binding(MarkDeadNodeProperty.Name) { Source = this });
        button.BindClass("dead-node", deadNode, null!);
        button.BindClass("end-node-fold", new Binding(nameof(ChildNodeDisplay.IsEndNodeFold)), null!);
        button.BindClass("is-line-never-taken", new Binding(nameof(ChildNodeDisplay.IsLineNeverTaken)), null!);
        button.BindClass("is-low-freq", new Binding(nameof(ChildNodeDisplay.IsLowFrequency)), null!);
        button.BindClass("locked", new Binding(nameof(ChildNodeDisplay.IsLocked)), null!);
        button.BindClass("most-recent", new Binding(nameof(ChildNodeDisplay.IsMostRecentSelection)), null!);
        button.BindClass("review-path", new Binding(nameof(ChildNodeDisplay.IsReviewPath)), null!);
        button.BindClass("selected", new Binding(nameof(ChildNodeDisplay.IsSelected)), null!);
        button.Bind(Button.CommandProperty, new Binding(ModelProperty.Name + ".SelectChildNodeCommand") { Source = this });
        button.Bind(Button.CommandParameterProperty, new Binding());
        button.Bind(ToolTip.TipProperty, new Binding(nameof(ChildNodeDisplay.TooltipOrNull)));
        var label = new TextBlock();
        label.Bind(TextBlock.TextProperty, new Binding(nameof(ChildNodeDisplay.Text)));
        button.Content = label;
        return button;
    });
}
