using System;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme.Responsive;
using Belrirel.Ui.Features.Shared.Messages;

namespace Belrirel.Ui.Features.SimBrowser;

/// <summary>
/// Composes the Sim Browser into one responsive screen. The host supplies each slot
/// control, and this view places every slot in its Full or Small host according to the
/// current responsive size, passing its own <c>DataContext</c> on to the slots.
/// </summary>
public partial class SimBrowserView : UserControl
{
	private IMessenger? _messenger;
	private NotificationRouter? _notificationRouter;
	private TopLevel? _topLevel;
	private IDisposable? _sizeSubscription;

	// The combo matrix whose visibility decides the shared small scroll viewer's offset.
	private Control? _trackedComboMatrix;

	// The combo group matrix's scroll position, saved while the combo matrix is shown in
	// the shared scroll viewer and restored when it hides again.
	private Vector _comboGroupMatrixOffset;

	// A burst of size changes queues only one host swap.
	private bool _hostUpdatePending;

	public SimBrowserView()
	{
		InitializeComponent();
		Initialize();
	}

	public Control? PokerTable
	{
		get => GetValue(PokerTableProperty);
		set => SetValue(PokerTableProperty, value);
	}

	public Control? NodeNavigation
	{
		get => GetValue(NodeNavigationProperty);
		set => SetValue(NodeNavigationProperty, value);
	}

	public Control? StrategyLegend
	{
		get => GetValue(StrategyLegendProperty);
		set => SetValue(StrategyLegendProperty, value);
	}

	public Control? StrategyColorBar
	{
		get => GetValue(StrategyColorBarProperty);
		set => SetValue(StrategyColorBarProperty, value);
	}

	public Control? SuitSelector
	{
		get => GetValue(SuitSelectorProperty);
		set => SetValue(SuitSelectorProperty, value);
	}

	public Control? HandCategorySelector
	{
		get => GetValue(HandCategorySelectorProperty);
		set => SetValue(HandCategorySelectorProperty, value);
	}

	public Control? ComboGroupMatrix
	{
		get => GetValue(ComboGroupMatrixProperty);
		set => SetValue(ComboGroupMatrixProperty, value);
	}

	public Control? ComboMatrixBase
	{
		get => GetValue(ComboMatrixBaseProperty);
		set => SetValue(ComboMatrixBaseProperty, value);
	}

	public Control? TurnHeatmapPanel
	{
		get => GetValue(TurnHeatmapPanelProperty);
		set => SetValue(TurnHeatmapPanelProperty, value);
	}

	public Control? TurnHeatmapClassesPanel
	{
		get => GetValue(TurnHeatmapClassesPanelProperty);
		set => SetValue(TurnHeatmapClassesPanelProperty, value);
	}

	private void Initialize()
	{
		BindSlotDataContexts();
		// Emits the current matrix now and each matrix assigned later.
		this.GetObservable(ComboMatrixBaseProperty).Subscribe(comboMatrix =>
		{
			if (comboMatrix is not null)
			{
				TrackMatrixScrollOffsets(comboMatrix);
			}
		});
		// If the size is still Unknown here, the slots are placed by the size subscription made on
		// attach.
		ApplyHosts(ResponsiveSizing.GetSize(this));
	}

	private Control?[] Slots =>
	[
		PokerTable, NodeNavigation, StrategyLegend, StrategyColorBar, SuitSelector,
		HandCategorySelector, ComboGroupMatrix, ComboMatrixBase, TurnHeatmapPanel,
		TurnHeatmapClassesPanel
	];

	private void BindSlotDataContexts()
	{
		foreach (var slot in Slots)
		{
			// SetCurrentValue leaves any binding on a slot's DataContext in place.
			slot?.SetCurrentValue(StyledElement.DataContextProperty, DataContext);
		}
	}

	protected override void OnDataContextChanged(EventArgs e)
	{
		base.OnDataContextChanged(e);
		BindSlotDataContexts();
	}

	// Each slot lives in exactly one host.
	private void ApplyHosts(ResponsiveSize size)
	{
		if (size == ResponsiveSize.Unknown)
		{
			// The size is not known yet; the slots stay where they are.
			return;
		}

		var compact = size == ResponsiveSize.Small;
		Transporter.Place(PokerTable, compact ? SmallPokerTableHost : FullPokerTableHost);
		Transporter.Place(NodeNavigation, compact ? SmallNodeNavigationHost : FullNodeNavigationHost);
		Transporter.Place(StrategyLegend, compact ? SmallStrategyLegendHost : FullStrategyLegendHost);
		Transporter.Place(StrategyColorBar, compact ? SmallStrategyColorBarHost : FullStrategyColorBarHost);
		Transporter.Place(SuitSelector, compact ? SmallSuitSelectorHost : FullSuitSelectorHost);
		Transporter.Place(HandCategorySelector, compact
			? SmallHandCategorySelectorHost
			: FullHandCategorySelectorHost);
		Transporter.Place(ComboGroupMatrix, compact ? SmallComboGroupMatrixHost : FullComboGroupMatrixHost);
		Transporter.Place(ComboMatrixBase, compact ? SmallComboMatrixBaseHost : FullComboMatrixBaseHost);
		Transporter.Place(TurnHeatmapPanel, compact ? SmallTurnHeatmapHost : FullTurnHeatmapHost);
		Transporter.Place(TurnHeatmapClassesPanel, compact
			? SmallTurnHeatmapClassesHost
			: FullTurnHeatmapClassesHost);
	}

	private void OnResponsiveSizeChanged(ResponsiveSize size)
	{
		// Unknown never queues a swap, and a swap already queued will pick up this size when it
		// runs.
		if (size == ResponsiveSize.Unknown || _hostUpdatePending)
		{
			return;
		}

		_hostUpdatePending = true;
		// Reads the size again when the post runs, so only the latest size from a burst is
		// applied. Send priority moves the slots before other queued work.
		Dispatcher.UIThread.Post(() =>
		{
			_hostUpdatePending = false;
			ApplyHosts(ResponsiveSizing.GetSize(this));
		}, DispatcherPriority.Send);
	}

	private void TrackMatrixScrollOffsets(Control comboMatrix)
	{
		// Detaches the previous matrix so only one matrix drives the saved offset.
		if (_trackedComboMatrix is not null)
		{
			_trackedComboMatrix.PropertyChanged -= HandleComboMatrixPropertyChanged;
		}

		_trackedComboMatrix = comboMatrix;
		comboMatrix.PropertyChanged += HandleComboMatrixPropertyChanged;
	}

	private void HandleComboMatrixPropertyChanged(
		object? sender,
		AvaloniaPropertyChangedEventArgs e)
	{
		// Showing the combo matrix saves the group matrix's offset and scrolls to the top;
		// hiding it restores the saved offset.
		if (e.Property != IsVisibleProperty ||
			!SmallMatrixScrollViewer.IsEffectivelyVisible)
		{
			return;
		}

		var visible = e.GetNewValue<bool>();
		if (visible)
		{
			_comboGroupMatrixOffset = SmallMatrixScrollViewer.Offset;
		}

		// The target is captured now, so a later save cannot change what this post sets.
		var restored = visible ? default : _comboGroupMatrixOffset;
		// Loaded priority runs after layout, so the offset is set once the new content has been
		// measured.
		Dispatcher.UIThread.Post(() =>
		{
			SmallMatrixScrollViewer.SetCurrentValue(ScrollViewer.OffsetProperty, restored);
		}, DispatcherPriority.Loaded);
	}

	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
	{
		base.OnAttachedToVisualTree(e);

		_messenger = PresentationScope.FindRequiredService<IMessenger>(this);
		// The router is resolved once and kept across reattachment, while the messenger is looked
		// up on every attach.
		_notificationRouter ??= Ioc.Default.GetService<NotificationRouter>();

		_notificationRouter?.RegisterToaster(simBrowserToaster, PresentationScope.GetScope(this));

		_topLevel = TopLevel.GetTopLevel(this);
		// The handler sits on the window so Escape reaches it wherever focus is. It skips key
		// events that are already handled.
		_topLevel?.AddHandler(
			KeyDownEvent,
			TopLevelKeyDown,
			RoutingStrategies.Bubble);
		// The observable emits the current size on subscribe, so every attach reapplies the hosts.
		_sizeSubscription =
			this.GetObservable(ResponsiveSizing.SizeProperty).Subscribe(OnResponsiveSizeChanged);
	}

	protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
	{
		_notificationRouter?.UnregisterToaster(simBrowserToaster);
		_sizeSubscription?.Dispose();
		_sizeSubscription = null;
		// Removing the handler stops the old window from reaching this view after it is detached.
		_topLevel?.RemoveHandler(
			KeyDownEvent,
			TopLevelKeyDown);
		_topLevel = null;
		base.OnDetachedFromVisualTree(e);
	}

	private void TopLevelKeyDown(object? sender, KeyEventArgs e)
	{
		if (e.Key != Key.Escape || DataContext is not SimBrowserViewModel viewModel)
		{
			return;
		}

		// A dialog in front of this view owns Escape.
		if (DialogHostLayer.HasDialogInFrontOf(this))
		{
			return;
		}

		// The bet sizing wizard closes before the turn heatmap, and one Escape closes only one of
		// them.
		if (viewModel.IsShowingBetSizingWizard)
		{
			viewModel.HideBetSizingWizardCommand.Execute(null);
		}
		else if (viewModel.TurnHeatmap.IsVisible)
		{
			viewModel.TurnHeatmap.CloseCommand.Execute(null);
		}
		else
		{
			return;
		}

		// Escape is marked handled only when something was closed.
		e.Handled = true;
	}

	// Back is sent out as a message for the navigation host to resolve.
	private void BackRequested(object? sender, RoutedEventArgs e)
	{
		// The messenger is null until the first attach, so Back does nothing before then.
		if (_messenger is null)
		{
			return;
		}

		// With no page behind (the root of its own window, which closes on ClosePageMessage), Back
		// closes the page; the main view steps back on either message.
		if (RouteContainer.GetCanGoBack(this))
		{
			_messenger.Send(new NavigateBackMessage());
		}
		else
		{
			_messenger.Send(new ClosePageMessage());
		}
		e.Handled = true;
	}
}
