using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using Belrirel.Ui.Features.Reports.Table;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Reports;

public partial class AggregatedReportView : UserControl
{
    /// <summary>
    /// One transform is shared by the header, totals and selected strips, so a single offset write
    /// keeps all three aligned with the rows.
    /// </summary>
    private readonly TranslateTransform _stripTransform = new();

    private ScrollViewer? _rowsScroll;
    private ItemsControl? _headerStrip;
    private ReportRowControl? _totalsStrip;
    private ReportRowControl? _selectedStrip;
    private ContentControl? _pinnedHeader;
    private TextField? _presetNameField;

    public AggregatedReportView()
    {
        this.InitializeComponent();

        _rowsScroll     = this.FindControl<ScrollViewer>("RowsScroll");
        _headerStrip    = this.FindControl<ItemsControl>("HeaderStrip");
        _totalsStrip    = this.FindControl<ReportRowControl>("TotalsStrip");
        _selectedStrip  = this.FindControl<ReportRowControl>("SelectedStrip");
        _pinnedHeader   = this.FindControl<ContentControl>("PinnedHeader");
        _presetNameField = this.FindControl<TextField>("PresetNameField");

        if (_headerStrip   is not null) _headerStrip.RenderTransform   = _stripTransform;
        if (_totalsStrip   is not null) _totalsStrip.RenderTransform   = _stripTransform;
        if (_selectedStrip is not null) _selectedStrip.RenderTransform = _stripTransform;

        if (_rowsScroll is not null)
            _rowsScroll.ScrollChanged += OnRowsScrollChanged;

        // The rail opens/closes by collapsing/expanding the form itself, not the
        // whole rail — so the form's own visibility is the open signal. Keying this
        // off the rail would re-arm focus on every highlight change in its ListBox.
        if (this.FindControl<StackPanel>("PresetForm") is { } form)
            form.PropertyChanged += OnPresetFormPropertyChanged;
    }

    private void OnPresetFormPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
    {
        // Only a change to visible arms focus. Posting at Loaded priority runs the focus call
        // after layout, once the newly shown field can take it.
        if (e.Property == Visual.IsVisibleProperty && e.GetNewValue<bool>())
            Dispatcher.UIThread.Post(() => _presetNameField?.Focus(),
                                     DispatcherPriority.Loaded);
    }

    private void OnRowsScrollChanged(object? sender, ScrollChangedEventArgs e)
    {
        // Vertical-only scrolling leaves the strips where they are.
        if (_rowsScroll is not null && e.OffsetDelta.X != 0)
        {
            // The header strip is a sibling of the ScrollViewer, not a child — so the
            // viewer never moves it. Drive its render transform from the scroll offset,
            // and mark the pinned header as scrolled while the offset is positive.
            _stripTransform.X = -_rowsScroll.Offset.X;
            _pinnedHeader?.Classes.Set("scrolled", _rowsScroll.Offset.X > 0);
        }

        // The table's width is the viewport width net of the viewer's padding.
        if (e.ViewportDelta.X != 0)
            PushTableWidth();
    }

    protected override void OnDataContextChanged(System.EventArgs e)
    {
        base.OnDataContextChanged(e);
        if (DataContext is AggregatedReportViewModel vm)
            vm.MeasureHeader = ReportColumnHeader.Measure;
        // Also pushed here so a new view model gets the current width without waiting for a
        // viewport change.
        PushTableWidth();
    }

    private void PushTableWidth()
    {
        if (DataContext is not AggregatedReportViewModel vm || _rowsScroll is null) return;
        // Until a presenter exists, padding counts as zero.
        var pad = _rowsScroll.Presenter?.Padding ?? default;
        // Clamped so padding wider than the viewport never gives a negative width; e.g. viewport
        // 500 with padding 16 and 16 gives 468.
        vm.TableWidth = System.Math.Max(0, _rowsScroll.Viewport.Width - pad.Left - pad.Right);
    }
}
