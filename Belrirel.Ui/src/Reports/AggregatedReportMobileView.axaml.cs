using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Features.Reports.Filters;
using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// The mobile work-dashboard surface: board-level rows, each a tap target that
/// opens that board, plus the filter and graph-option bottom sheets kept in step
/// with the view-model. The toolbar's sort chip closes once an option is chosen.
/// </summary>
public partial class AggregatedReportMobileView : UserControl
{
  // The resolved view-model of the live bound report page view.
  private AggregatedReportViewModel? _viewModel;

  // Keeps the report's two bottom sheets in step with the page's one-way opener
  // signals.
  private IDisposable? _filterSheetOpen = null;
  private IDisposable? _graphSheetOpen = null;

  // Guards the two-way sheet ↔ flag sync against feedback loops.
  private bool _syncingSheets = false;

  // Whether the current press was the catch that stopped inertial coasting.
  private bool _pressStoppedCoasting = false;

  public AggregatedReportMobileView()
  {
    InitializeComponent();
    // A tap catches coasting list content; the press is recorded at handledEventsToo
    // so the row clicks that follow on the release can be told apart as an arrest.
    AddHandler(PointerPressedEvent, (_, e) =>
    {
      // Reset on every press, so a press that catches nothing clears any flag left from an earlier
      // catch.
      _pressStoppedCoasting = e.Source is Avalonia.Visual visual && ScrollCoasting.IsCoasting(visual);
    }, Avalonia.Interactivity.RoutingStrategies.Tunnel, handledEventsToo: true);
    DataContextChanged += OnDataContextChanged;
    Loaded += OnLoaded;
    Unloaded += OnUnloaded;
  }

  // Handles changes in the bound view-model.
  private void OnDataContextChanged(object? sender, EventArgs e)
  {
    // Unhook the old view-model first, or it would keep driving this view after being replaced.
    if (_viewModel is not null)
    {
      _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
      _viewModel.Filter.PropertyChanged -= OnFilterPropertyChanged;
    }
    _viewModel = DataContext as AggregatedReportViewModel;
    if (_viewModel is not null)
    {
      _viewModel.PropertyChanged += OnViewModelPropertyChanged;
      _viewModel.Filter.PropertyChanged += OnFilterPropertyChanged;
    }
    SyncSheets();
  }

  private void OnLoaded(object? sender, RoutedEventArgs e)
  {
    // Loaded can fire again after a re-attach; dropping earlier subscriptions keeps one sheet from
    // being observed twice.
    _filterSheetOpen?.Dispose();
    _graphSheetOpen?.Dispose();
    // Subscribing replays each sheet's current state; that replay must not overwrite the flags.
    _syncingSheets = true;
    // A sheet's own dismissal flips its open flag so the page can clear its one-way signal.
    _filterSheetOpen = FilterSheet.GetObservable(Sheet.IsOpenProperty).Subscribe(isOpen =>
    {
      // Writing only on a real change avoids a needless property-changed round trip.
      if (!_syncingSheets && _viewModel?.Filter is { } filter && filter.IsEditorOpen != isOpen)
      {
        filter.IsEditorOpen = isOpen;
      }
    });
    _graphSheetOpen = GraphOptionsSheet.GetObservable(Sheet.IsOpenProperty).Subscribe(isOpen =>
    {
      if (!_syncingSheets && _viewModel is { } viewModel && viewModel.IsGraphOptionsOpen != isOpen)
      {
        viewModel.IsGraphOptionsOpen = isOpen;
      }
    });
    _syncingSheets = false;
    // Applies flags that changed while the view was not loaded.
    SyncSheets();
  }

  private void OnUnloaded(object? sender, RoutedEventArgs e)
  {
    _filterSheetOpen?.Dispose();
    _graphSheetOpen?.Dispose();
    _filterSheetOpen = null;
    _graphSheetOpen = null;
  }

  private void OnFilterPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
  {
    if (e.PropertyName == nameof(ReportFilterViewModel.IsEditorOpen))
    {
      PostSync();
    }
    else if (e.PropertyName == nameof(ReportFilterViewModel.IsSavingPreset) && _viewModel?.Filter is { IsSavingPreset: true })
    {
      // Focus the preset name field once it renders.
      Avalonia.Threading.Dispatcher.UIThread.Post(
          () => PresetNameField.Focus(),
          Avalonia.Threading.DispatcherPriority.Loaded);
    }
  }

  private void OnViewModelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
  {
    if (e.PropertyName == nameof(AggregatedReportViewModel.IsGraphOptionsOpen))
    {
      PostSync();
    }
  }

  // Syncs the sheets right away on the UI thread, otherwise posts the sync to it.
  private void PostSync()
  {
    if (global::Avalonia.Threading.Dispatcher.UIThread.CheckAccess())
    {
      SyncSheets();
    }
    else
    {
      // Property changes may arrive off the UI thread, and the sheets are touched only on it.
      global::Avalonia.Threading.Dispatcher.UIThread.Post(SyncSheets);
    }
  }

  // Brings the report's two bottom sheets in step with their view-model flags.
  private void SyncSheets()
  {
    AggregatedReportViewModel? viewModel = _viewModel;
    // Before load the sheet observers do not exist yet; OnLoaded syncs again, so nothing skipped
    // here is lost.
    if (viewModel is null || !IsLoaded)
    {
      return;
    }
    // While set, the sheet observers skip writing back, so opening or closing a sheet here never
    // echoes into the flags that caused it.
    _syncingSheets = true;
    try
    {
      Drive(FilterSheet, viewModel.Filter.IsEditorOpen);
      Drive(GraphOptionsSheet, viewModel.IsGraphOptionsOpen);
    }
    finally
    {
      // Cleared in finally so that, even if a sheet call throws, later user dismissals still reach
      // the view-model.
      _syncingSheets = false;
    }
  }

  // Drives one sheet to its view-model flag's target state.
  private static void Drive(Sheet sheet, bool open)
  {
    if (open)
    {
      sheet.OpenSheet();
    }
    else
    {
      sheet.CloseSheet();
    }
  }

  // Opens the clicked board row.
  private void OnBoardRowClicked(object? sender, RoutedEventArgs e)
  {
    bool stoppedCoasting = _pressStoppedCoasting;
    // Cleared on read, so one catch suppresses only the single click that follows it.
    _pressStoppedCoasting = false;
    if (stoppedCoasting)
    {
      // The press only arrested the inertial coast; the catch's release is not a tap.
      return;
    }
    if (sender is Button { DataContext: ReportRow row })
    {
      _viewModel?.SelectBoardCommand.Execute(row);
    }
  }

  // Dismisses the toolbar sort flyout once an option is chosen, closed from a later
  // dispatch.
  private void OnSortOptionClicked(object? sender, RoutedEventArgs e)
  {
    Avalonia.Controls.Primitives.FlyoutBase? flyout = SortButton.Flyout;
    if (flyout is not null && flyout.IsOpen)
    {
      // Posted, so the hide runs after this click has finished routing.
      Avalonia.Threading.Dispatcher.UIThread.Post(flyout.Hide);
    }
  }
}
