/*
 * Declares the Avalonia properties that NodeNavigation exposes to XAML, bindings and styles.
 * Direct properties route every read and write through the matching instance property via the
 * getter and setter lambdas, so their values live on the control object. Styled properties keep
 * their values in Avalonia's property store, falling back to the registered default until a
 * binding, style or local value supplies one.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Belrirel.AvaloniaControls.RangeViews;
using System.Collections.Generic;
using System.Windows.Input;

namespace Belrirel.AvaloniaControls;

public partial class NodeNavigation : UserControl
{
    /// <summary>
    /// Direct properties cannot be set by styles. With no binding mode given at registration,
    /// bindings to them default to one-way, from the source to the control.
    /// </summary>
    public static readonly DirectProperty<NodeNavigation, ICommand> NodeSelectedCommandProperty =
    AvaloniaProperty.RegisterDirect<NodeNavigation, ICommand>(nameof(NodeSelectedCommand), o => o.NodeSelectedCommand, (o, v) => o.NodeSelectedCommand = v);

    public static readonly DirectProperty<NodeNavigation, bool> IsRangeDisplayUpdatingProperty =
    AvaloniaProperty.RegisterDirect<NodeNavigation, bool>(nameof(IsRangeDisplayUpdating), o => o.IsRangeDisplayUpdating, (o, v) => o.IsRangeDisplayUpdating = v);

    public static readonly DirectProperty<NodeNavigation, bool> ShowTooltipProperty =
    AvaloniaProperty.RegisterDirect<NodeNavigation, bool>(nameof(ShowTooltip), o => o.ShowTooltip, (o, v) => o.ShowTooltip = v);

    public static readonly DirectProperty<NodeNavigation, bool> ShowGeometricBetSizesProperty =
    AvaloniaProperty.RegisterDirect<NodeNavigation, bool>(nameof(ShowGeometricBetSizes), o => o.ShowGeometricBetSizes, (o, v) => o.ShowGeometricBetSizes = v);

    public static readonly DirectProperty<NodeNavigation, bool> MarkDeadNodeProperty =
    AvaloniaProperty.RegisterDirect<NodeNavigation, bool>(nameof(MarkDeadNode), o => o.MarkDeadNode, (o, v) => o.MarkDeadNode = v);

    /// <summary>
    /// The default is null, with the null-forgiving operator only silencing the compiler. Code
    /// reading CurrentNodeId must expect null until a value is bound or set.
    /// </summary>
    public static readonly StyledProperty<string> CurrentNodeIdProperty =
    AvaloniaProperty.Register<NodeNavigation, string>("CurrentNodeId", defaultValue: null!);

    /// <summary>
    /// Registered with a string literal rather than nameof, like several entries below. That string
    /// is the name XAML and bindings look up, so renaming the C# accessor will not rename the
    /// property.
    /// </summary>
    public static readonly StyledProperty<IEnumerable<string>> PostflopStartingNodeIdsProperty =
    AvaloniaProperty.Register<NodeNavigation, IEnumerable<string>>("PostflopStartingNodeIds", defaultValue: null!, defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// TwoWay as the default binding mode means a XAML binding without an explicit Mode writes
    /// changes made by the control back to the source. The per-street node collections all share
    /// this setting and all start as null.
    /// </summary>
    public static readonly StyledProperty<IEnumerable<NodeNavigationNode>> PreflopNodesProperty =
    AvaloniaProperty.Register<NodeNavigation, IEnumerable<NodeNavigationNode>>("PreflopNodes", defaultValue: null!, defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<IEnumerable<NodeNavigationNode>> FlopNodesProperty =
    AvaloniaProperty.Register<NodeNavigation, IEnumerable<NodeNavigationNode>>("FlopNodes", defaultValue: null!, defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<IEnumerable<NodeNavigationNode>> TurnNodesProperty =
    AvaloniaProperty.Register<NodeNavigation, IEnumerable<NodeNavigationNode>>("TurnNodes", defaultValue: null!, defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<IEnumerable<NodeNavigationNode>> RiverNodesProperty =
    AvaloniaProperty.Register<NodeNavigation, IEnumerable<NodeNavigationNode>>("RiverNodes", defaultValue: null!, defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// ShowingCards is the only boolean here that defaults to true, and it also binds two-way by
    /// default.
    /// </summary>
    public static readonly StyledProperty<bool> ShowingCardsProperty =
    AvaloniaProperty.Register<NodeNavigation, bool>(nameof(ShowingCards), defaultValue: true, defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<ICollection<string>> FlopCardsProperty =
    AvaloniaProperty.Register<NodeNavigation, ICollection<string>>(nameof(FlopCards), defaultValue: new List<string>());

    public static readonly StyledProperty<string> TurnCardProperty =
    AvaloniaProperty.Register<NodeNavigation, string>(nameof(TurnCard), defaultValue: "");

    public static readonly StyledProperty<string> RiverCardProperty =
    AvaloniaProperty.Register<NodeNavigation, string>(nameof(RiverCard), defaultValue: "");

    /// <summary>
    /// DisableDeadNodes is a styled property, so a style can set it. MarkDeadNode above is a direct
    /// property, so only local values and bindings reach it.
    /// </summary>
    public static readonly StyledProperty<bool> DisableDeadNodesProperty =
    AvaloniaProperty.Register<NodeNavigation, bool>("DisableDeadNodes", defaultValue: false);

    public static readonly StyledProperty<bool> IsLoadingProperty =
    AvaloniaProperty.Register<NodeNavigation, bool>(nameof(IsLoading), defaultValue: false);

    /// <summary>
    /// RangeDisplay starts as null, so code reading it must handle null until a model is bound.
    /// </summary>
    public static readonly StyledProperty<PlayerRangeDisplayModel> RangeDisplayProperty =
    AvaloniaProperty.Register<NodeNavigation, PlayerRangeDisplayModel>(nameof(RangeDisplay), defaultValue: null!);

    /// <summary>
    /// The per-street pot sizes are float, while the stack sizes and SPR values are double. A bound
    /// source must supply values that convert to these types, otherwise the binding cannot apply
    /// them.
    /// </summary>
    public static readonly StyledProperty<float> FlopPotSizeProperty =
    AvaloniaProperty.Register<NodeNavigation, float>(nameof(FlopPotSize), defaultValue: 0);

    public static readonly StyledProperty<double> FlopStackSizeProperty =
    AvaloniaProperty.Register<NodeNavigation, double>(nameof(FlopStackSize), defaultValue: 0);

    public static readonly StyledProperty<float> TurnPotSizeProperty =
    AvaloniaProperty.Register<NodeNavigation, float>(nameof(TurnPotSize), defaultValue: 0);

    public static readonly StyledProperty<double> TurnStackSizeProperty =
    AvaloniaProperty.Register<NodeNavigation, double>(nameof(TurnStackSize), defaultValue: 0);

    public static readonly StyledProperty<float> RiverPotSizeProperty =
    AvaloniaProperty.Register<NodeNavigation, float>(nameof(RiverPotSize), defaultValue: 0);

    public static readonly StyledProperty<double> RiverStackSizeProperty =
    AvaloniaProperty.Register<NodeNavigation, double>(nameof(RiverStackSize), defaultValue: 0);

    public static readonly StyledProperty<double> FlopSprProperty =
    AvaloniaProperty.Register<NodeNavigation, double>(nameof(FlopSpr), defaultValue: 0);

    public static readonly StyledProperty<double> TurnSprProperty =
    AvaloniaProperty.Register<NodeNavigation, double>(nameof(TurnSpr), defaultValue: 0);

    public static readonly StyledProperty<double> RiverSprProperty =
    AvaloniaProperty.Register<NodeNavigation, double>(nameof(RiverSpr), defaultValue: 0);
}
