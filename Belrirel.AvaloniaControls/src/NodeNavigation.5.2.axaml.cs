/*
 * Declares the bindable surface of a user control that shows solver node navigation: parent nodes,
 * the active child node and id, a command for child clicks, and a range of layout and slider
 * appearance switches. None of the registrations gives a default, so reference-typed properties
 * start as null, bools as false and numbers as zero. A single static template builds the card
 * views. Each card reads its card from its own data item and takes its show/hide state from the
 * enclosing NodeNavigation's ShowingCards, so flipping that one property updates every card at
 * once.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Media;
using Poker;
using Poker.Solvers.UniversalSolver;
using Belrirel.Core.Shared;

namespace Belrirel.AvaloniaControls;

public partial class NodeNavigation : UserControl
{
	public static readonly StyledProperty<IList<ParentNodeDisplay>> ParentNodesProperty =
		AvaloniaProperty.Register<NodeNavigation, IList<ParentNodeDisplay>>(nameof(ParentNodes));

	public static readonly StyledProperty<ChildNodeDisplay> ActiveChildNodeProperty =
		AvaloniaProperty.Register<NodeNavigation, ChildNodeDisplay>(nameof(ActiveChildNode));

	public static readonly StyledProperty<string> ActiveNodeIdProperty =
		AvaloniaProperty.Register<NodeNavigation, string>(nameof(ActiveNodeId));

	public static readonly StyledProperty<ICommand> ChildNodeClickCommandProperty =
		AvaloniaProperty.Register<NodeNavigation, ICommand>(nameof(ChildNodeClickCommand));

	public static readonly StyledProperty<bool> ShowingCardsProperty =
		AvaloniaProperty.Register<NodeNavigation, bool>(nameof(ShowingCards));

	public static readonly StyledProperty<bool> CanOpenRangesProperty =
		AvaloniaProperty.Register<NodeNavigation, bool>(nameof(CanOpenRanges));

	public static readonly StyledProperty<INodeNavigationClickCommands> ClickCommandsProperty =
		AvaloniaProperty.Register<NodeNavigation, INodeNavigationClickCommands>(nameof(ClickCommands));

	public static readonly StyledProperty<bool> ShowUserRangesProperty =
		AvaloniaProperty.Register<NodeNavigation, bool>(nameof(ShowUserRanges));

	/// <summary>
	/// The property system only notifies when a different set instance is assigned, so adding or
	/// removing ids inside the current set raises no change.
	/// </summary>
	public static readonly StyledProperty<HashSet<string>> UserRangeNodesProperty =
		AvaloniaProperty.Register<NodeNavigation, HashSet<string>>(nameof(UserRangeNodes));

	public static readonly StyledProperty<int> TableSizeProperty =
		AvaloniaProperty.Register<NodeNavigation, int>(nameof(TableSize));

	public static readonly StyledProperty<StraddleType> StraddleTypeProperty =
		AvaloniaProperty.Register<NodeNavigation, StraddleType>(nameof(StraddleType));

	public static readonly StyledProperty<double> BarWidthProperty =
		AvaloniaProperty.Register<NodeNavigation, double>(nameof(BarWidth));

	public static readonly StyledProperty<bool> ShowParentNodesProperty =
		AvaloniaProperty.Register<NodeNavigation, bool>(nameof(ShowParentNodes));

	public static readonly StyledProperty<bool> ShowBetSizeAboveSliderProperty =
		AvaloniaProperty.Register<NodeNavigation, bool>(nameof(ShowBetSizeAboveSlider));

	public static readonly StyledProperty<bool> ShowSliderTopToBottomProperty =
		AvaloniaProperty.Register<NodeNavigation, bool>(nameof(ShowSliderTopToBottom));

	public static readonly StyledProperty<bool> ShowTooltipOnHoverProperty =
		AvaloniaProperty.Register<NodeNavigation, bool>(nameof(ShowTooltipOnHover));

	public static readonly StyledProperty<bool> ShowActionLabelsOnSlidersProperty =
		AvaloniaProperty.Register<NodeNavigation, bool>(nameof(ShowActionLabelsOnSliders));

	public static readonly StyledProperty<Brush> SliderFillBrushProperty =
		AvaloniaProperty.Register<NodeNavigation, Brush>(nameof(SliderFillBrush));

	public static readonly StyledProperty<Brush> SliderBackgroundBrushProperty =
		AvaloniaProperty.Register<NodeNavigation, Brush>(nameof(SliderBackgroundBrush));

	public static readonly StyledProperty<ScrollMode> HorizontalScrollBarVisibilityProperty =
		AvaloniaProperty.Register<NodeNavigation, ScrollMode>(nameof(HorizontalScrollBarVisibility));

	public static readonly StyledProperty<ScrollMode> VerticalScrollBarVisibilityProperty =
		AvaloniaProperty.Register<NodeNavigation, ScrollMode>(nameof(VerticalScrollBarVisibility));

	/// <summary>
	/// The template is static and shared by every NodeNavigation instance, but each call to its
	/// factory creates a new PokerCard.
	/// </summary>
	private static readonly FuncDataTemplate<object> PokerCardTemplate = new((_, _) =>
	{
		var pokerCard = new PokerCard();
		// An empty Binding binds to the card's DataContext, which the items host sets to the item,
		// so Card receives the item object itself.
		pokerCard.Bind(PokerCard.CardProperty, new Binding());
		// Turning off clipping lets the card draw past its own layout bounds.
		pokerCard.ClipToBounds = false;
		// The ancestor lookup walks the visual tree, so it resolves only once the card is attached
		// under a NodeNavigation, and it picks the nearest one.
		pokerCard.Bind(PokerCard.IsShowingCardsProperty, new Binding(nameof(ShowingCards))
		{
			RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
			{
				AncestorType = typeof(NodeNavigation),
				Tree = TreeType.Visual,
			},
		});
		pokerCard.PokerCardSize = PokerCardSize.Normal;
		pokerCard.UseLayoutRounding = true;
		return pokerCard;
	});
}
