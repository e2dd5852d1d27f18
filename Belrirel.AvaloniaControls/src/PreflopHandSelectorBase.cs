/*
 * Draws a 13x13 grid of preflop combo groups and keeps the user's picks in SelectedComboGroups, an
 * observable collection that can be bound two-way. Pointer press, move and release work together:
 * the press picks add or remove mode from the cell under the pointer, and each later move and the
 * final release apply that mode to the cell under the pointer. Render either fills each cell with
 * the selected or background brush over a black base with pixel-snapped edges, or paints rounded
 * tiles coloured by hand type from theme brushes. HandOrder is a separate ranking, used to select
 * a contiguous slice or to read one back. Static helpers count combos and format a selection as a
 * share of 1326.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Poker;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls
{
    public class PreflopHandSelectorBase : Control
    {
        private const int _matrixSize = 13; //13x13
        /// <summary>
        /// Ranking read only by SetHandRange and GetSliderValues; the grid's cell positions come
        /// from PokerHelper.ComboGroupOrder instead, so reordering this list changes which hands a
        /// slice selects, not where cells are drawn.
        /// </summary>
        public static readonly List<string> HandOrder;
        private static readonly FontFamily _montserrat;
        private static readonly Typeface _typeFace;
        private static readonly Typeface _typeFaceBold;

        // The labels scale with the cell width, clamped and quantized to half-pixel steps.
        // See DrawCellText.
        private const double _maxLabelFontSize = 12.0;
        private const double _minLabelFontSize = 7.0;
        private const double _labelFontScale = 0.4;

        // Size of the painted tile relative to its grid cell; the gap between tiles shows
        // the control's background through.
        private const double _categoryCellGap = 2.0;

        // Corner radius of a painted tile.
        private const double _categoryCellRadius = 2.0;

        // Reset on each attachment and resolved on the next render.
        private CategoryPalette _categoryPalette;
        /// <summary>
        /// Switches Render from plain selected/background cells to rounded tiles coloured by pair,
        /// suited or offsuit.
        /// </summary>
        public static readonly StyledProperty<bool> UseCategoryColorsProperty =
          AvaloniaProperty.Register<PreflopHandSelectorBase, bool>(
            nameof(UseCategoryColors));

        public bool UseCategoryColors
        {
            get => GetValue(UseCategoryColorsProperty);
            set => SetValue(UseCategoryColorsProperty, value);
        }

        /// <summary>
        /// When true, measure and arrange report a square sized to the smaller side.
        /// </summary>
        public static readonly StyledProperty<bool> KeepSquareProperty =
          AvaloniaProperty.Register<PreflopHandSelectorBase, bool>(
            nameof(KeepSquare));

        public bool KeepSquare
        {
            get => GetValue(KeepSquareProperty);
            set => SetValue(KeepSquareProperty, value);
        }

        /// <summary>
        /// Defaults to true; when false DrawCellText returns at once and only the fills are
        /// painted.
        /// </summary>
        public static readonly StyledProperty<bool> ShowLabelsProperty =
          AvaloniaProperty.Register<PreflopHandSelectorBase, bool>(
            nameof(ShowLabels), defaultValue: true);

        public bool ShowLabels
        {
            get => GetValue(ShowLabelsProperty);
            set => SetValue(ShowLabelsProperty, value);
        }

        /// <summary>
        /// Builds the ranking, the two label typefaces on one font family, and the property hooks
        /// that trigger redraw or re-measure.
        /// </summary>
        static PreflopHandSelectorBase()
        {
            HandOrder =
              [
                "AA", "KK", "QQ", "AKs", "AKo", "JJ", "AQs", "TT", "AJs", "KQs",
                    "99", "ATs", "KJs",
                    "AQo",
                    "88", "KTs", "QTs", "A9s", "QJs", "JTs", "A5s", "KQo", "AJo", "A8s", "A7s",
                                                "77", "A4s", "A6s", "ATo",
                    "K9s", "A3s", "T9s", "Q9s", "KJo", "K8s", "65s", "66", "55", "A2s", "33", "QJo",
                                            "KTo", "J9s", "QTo", "98s",
                                            "K7s", "T8s", "76s", "87s", "54s", "44", "22",
                    "K5s", "K6s", "JTo", "97s", "Q8s", "86s", "K4s", "J8s", "A9o", "T7s", "Q7s", "Q5s", "75s", "A5o", "Q6s", "K3s", "A8o", "64s", "Q4s", "A7o", "J7s", "K2s", "T9o",
                                            "A4o", "K9o", "96s", "53s", "85s", "Q9o", "A6o", "Q3s", "T6s", "J9o", "T8o", "J5s", "J6s", "98o", "K8o", "K7o", "K5o", "A3o", "Q2s", "J4s", "T5s", "74s", "Q8o", "43s", "K6o", "95s",
                    "97o", "87o", "J8o", "T4s", "T7o", "Q7o", "K4o", "A2o", "J3s", "76o", "Q5o", "75o", "65o", "86o", "54o", "Q6o", "84s", "63s", "T3s", "J2s", "52s", "Q4o",
                                            "J7o", "K3o", "94s", "96o", "T2s", "85o", "64o", "42s", "T6o", "73s", "K2o", "53o", "J5o", "93s", "Q3o", "J6o", "74o", "T5o", "92s", "95o", "J4o", "Q2o",
                                            "83s", "43o", "32s", "62s", "82s", "T4o", "72s", "J3o",
                                            "84o", "63o", "52o", "T3o", "J2o", "94o", "42o", "T2o", "73o", "93o", "32o", "92o", "83o", "62o", "82o", "72o"
          ];

            _montserrat = GlobalFonts.Montserrat;

            _typeFace = new Typeface(_montserrat,
              FontStyle.Normal,
              FontWeight.Normal,
              FontStretch.Normal);

            _typeFaceBold = new Typeface(_montserrat,
              FontStyle.Normal,
              FontWeight.SemiBold,
              FontStretch.Normal);

            // These cover replacing SelectedComboGroups with another collection; adds and removes
            // inside the same collection are caught by the CollectionChanged subscription made in
            // OnPropertyChanged.
            AffectsRender<PreflopHandSelectorBase>(SelectedComboGroupsProperty, UseCategoryColorsProperty,
                ShowLabelsProperty, BackgroundProperty, SelectedBrushProperty, ForegroundProperty);
            AffectsMeasure<PreflopHandSelectorBase>(KeepSquareProperty);
        }

        // Text cache, keyed by combo group. The cache is stale once the label font size
        // moves, so DrawCellText clears it.
        private readonly Dictionary<string, FormattedText> _comboTextCache = [];
        /// <summary>
        /// Last label size used to build the cached texts; DrawCellText compares the newly computed
        /// size against it.
        /// </summary>
        private double _labelFontSize = _maxLabelFontSize;
        public PreflopHandSelectorBase()
        {
            // Starts with an empty collection so the pointer handlers and renderers have a
            // collection to work on; SetCurrentValue leaves any binding in place, and the change
            // passes through OnPropertyChanged, which subscribes to it.
            base.SetCurrentValue(SelectedComboGroupsProperty, []);
        }

        /// <summary>
        /// Two-way by default, so a collection replaced by SetHandRange flows back to a bound
        /// source.
        /// </summary>
        public static readonly StyledProperty<ObservableCollection<string>> SelectedComboGroupsProperty =
        AvaloniaProperty.Register<PreflopHandSelectorBase, ObservableCollection<string>>
        (nameof(SelectedComboGroups), defaultBindingMode: BindingMode.TwoWay);

        public ObservableCollection<string> SelectedComboGroups
        {
            get => GetValue(SelectedComboGroupsProperty);
            set => SetValue(SelectedComboGroupsProperty, value);
        }

        public static readonly StyledProperty<IBrush> BackgroundProperty =
            AvaloniaProperty.Register<PreflopHandSelectorBase, IBrush>(
            nameof(Background), defaultValue: new SolidColorBrush(Colors.Transparent));

        public IBrush Background
        {
            get => GetValue(BackgroundProperty);
            set => SetValue(BackgroundProperty, value);
        }

        public static readonly StyledProperty<IBrush> ForegroundProperty =
            AvaloniaProperty.Register<PreflopHandSelectorBase, IBrush>(
            nameof(Foreground), defaultValue: new SolidColorBrush(Color.Parse("White")));

        public IBrush Foreground
        {
            get => GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }

        public static readonly StyledProperty<IBrush> SelectedBrushProperty =
            AvaloniaProperty.Register<PreflopHandSelectorBase, IBrush>(
            nameof(SelectedBrush),
            defaultValue: new ImmutableSolidColorBrush(Color.Parse("White"), 0.16d));
        public IBrush SelectedBrush
        {
            get => GetValue(SelectedBrushProperty);
            set => SetValue(SelectedBrushProperty, value);
        }

        /// <summary>
        /// With KeepSquare off the base sizing is used unchanged.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            if (!KeepSquare)
            {
                return base.MeasureOverride(availableSize);
            }

            // Math.Min already picks the finite side when only one side is unbounded, e.g. (300,
            // ∞) gives 300x300; when both are unbounded size stays infinite and the base measure
            // is used.
            double size = Math.Min(availableSize.Width, availableSize.Height);
            if (double.IsInfinity(size))
            {
                size = double.IsInfinity(availableSize.Width) ? availableSize.Height : availableSize.Width;
            }

            if (!double.IsInfinity(size))
            {
                return new Size(size, size);
            }

            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Arranges to the smaller of the two final dimensions, e.g. 400x250 becomes 250x250.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (!KeepSquare)
            {
                return base.ArrangeOverride(finalSize);
            }

            double size = Math.Min(finalSize.Width, finalSize.Height);
            return new Size(size, size);
        }

        protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e)
        {
            // Clearing the palette makes the next category render look up the theme brushes again
            // from the new place in the tree.
            _categoryPalette = null;
            // Direct and Bubble both route to the handlers, so presses raised on this control or
            // bubbling up from inside it are seen.
            base.AddHandler(InputElement.PointerPressedEvent, HandlePointerPressed,
                           RoutingStrategies.Direct | RoutingStrategies.Bubble);
            base.AddHandler(InputElement.PointerMovedEvent, HandlePointerMoved,
                           RoutingStrategies.Direct | RoutingStrategies.Bubble);
            base.AddHandler(InputElement.PointerReleasedEvent, HandlePointerReleased,
                           RoutingStrategies.Direct | RoutingStrategies.Bubble);
        }

        protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e)
        {
            base.RemoveHandler(InputElement.PointerPressedEvent, HandlePointerPressed);
            base.RemoveHandler(InputElement.PointerMovedEvent, HandlePointerMoved);
            base.RemoveHandler(InputElement.PointerReleasedEvent, HandlePointerReleased);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == ForegroundProperty)
            {
                // The cached texts carry the brush they were built with.
                _comboTextCache.Clear();
            }
            // Moves the CollectionChanged subscription from the old collection to the new one, so
            // a replaced collection stops triggering redraws and the new one starts.
            if (change.Property == SelectedComboGroupsProperty)
            {
                if (change.OldValue is ObservableCollection<string> oldhc)
                {
                    oldhc.CollectionChanged -= HandleSelectedComboGroupsChanged;
                }

                if (change.NewValue is ObservableCollection<string> newhc)
                {
                    newhc.CollectionChanged += HandleSelectedComboGroupsChanged;
                }
            }
        }
        private void HandleSelectedComboGroupsChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or reset redraws the grid, whether the change came from the pointer
            // handlers or from outside code.
            InvalidateVisual();
        }

        /// <summary>
        /// Set by a qualifying press and cleared on release; moves are ignored while it is false,
        /// so hovering never edits the selection.
        /// </summary>
        private bool _isPointerPressed = false;
        /// <summary>
        /// Fixed for the whole drag at press time, so dragging across mixed cells either only adds
        /// or only removes.
        /// </summary>
        private SelectionMode _selectionMode = SelectionMode.Add;
        private enum SelectionMode { Add, Remove }

        /// <summary>
        /// Chooses the drag mode but does not change the selection itself; a plain click is applied
        /// by HandlePointerReleased to the cell under the release point.
        /// </summary>
        private void HandlePointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (SelectedComboGroups == null)
            {
                return;
            }

            // With a mouse, only a left-button press starts a selection.
            if (e.Pointer.Type == PointerType.Mouse)
            {
                // Touch and pen presses skip this check and always start a drag.
                var props = e.GetCurrentPoint(this).Properties;
                if (!props.IsLeftButtonPressed)
                {
                    _isPointerPressed = false;
                    return;
                }
            }

            _isPointerPressed = true;
            var point = e.GetPosition(this);
            var comboGroup = GetComboGroupAtPosition(point);
            if (comboGroup == null)
            {
                return;
            }

            // Pressing on a selected cell starts a removing drag, and pressing on any other cell
            // starts an adding drag; a press that finds no cell leaves the flag set and keeps the
            // previous mode.
            _selectionMode = SelectedComboGroups.Contains(comboGroup) ? SelectionMode.Remove : SelectionMode.Add;
            InvalidateVisual();
        }

        private void HandlePointerMoved(object? sender, PointerEventArgs e)
        {
            // Also guards against a null collection, which is possible when a binding supplies
            // null.
            if (!_isPointerPressed || SelectedComboGroups == null)
            {
                return;
            }

            var point = e.GetPosition(this);
            var comboGroup = GetComboGroupAtPosition(point);
            if (comboGroup == null)
            {
                return;
            }

            // The Contains check keeps duplicates out when the pointer passes over the same cell
            // several times.
            if (_selectionMode == SelectionMode.Add && !SelectedComboGroups.Contains(comboGroup))
            {
                SelectedComboGroups.Add(comboGroup);
            }
            // Removing a hand that is already gone leaves the collection unchanged.
            if (_selectionMode == SelectionMode.Remove)
            {
                SelectedComboGroups.Remove(comboGroup);
            }

            InvalidateVisual();
        }

        private void HandlePointerReleased(object? sender, PointerReleasedEventArgs e)
        {
            if (SelectedComboGroups == null)
            {
                return;
            }

            // The flag is read and cleared before the cell lookup, so a release outside any cell
            // still ends the drag.
            var wasPressed = _isPointerPressed;
            _isPointerPressed = false;
            if (!wasPressed)
            {
                return;
            }

            var point = e.GetPosition(this);
            var comboGroup = GetComboGroupAtPosition(point);
            if (comboGroup == null)
            {
                return;
            }

            // Applies the press-time mode to the release cell, which turns a click without
            // movement into a toggle of that cell.
            if (_selectionMode == SelectionMode.Add && !SelectedComboGroups.Contains(comboGroup))
            {
                SelectedComboGroups.Add(comboGroup);
            }
            if (_selectionMode == SelectionMode.Remove && SelectedComboGroups.Contains(comboGroup))
            {
                SelectedComboGroups.Remove(comboGroup);
            }

            InvalidateVisual();
        }

        /// <summary>
        /// Maps a point in control coordinates to its cell, row times 13 plus column, into
        /// PokerHelper.ComboGroupOrder; e.g. on a 260x260 control each cell is 20, so (45, 70)
        /// gives row 3, column 2, index 41.
        /// </summary>
        private string GetComboGroupAtPosition(Point position)
        {
            if (position.X < 0 || position.Y < 0)
            {
                // Cursor is outside the control, no hand
                return null;
            }

            double cellWidth = Bounds.Width / 13d;
            double cellHeight = Bounds.Height / 13d;
            int row = (int)(position.Y / cellHeight);
            int col = (int)(position.X / cellWidth);
            // Points at or past the right or bottom edge are clamped onto the last column or row,
            // not rejected.
            row = row > 12 ? 12 : row;
            col = col > 12 ? 12 : col;
            var index = row * _matrixSize + col;
            if (index >= 169)
            {
                return null;
            }

            return PokerHelper.ComboGroupOrder[index];
        }

        /// <summary>
        /// Renders the 13x13 hand-grid. Cell edges are snapped onto device-pixel boundaries
        /// via <see cref="SnapEdges"/>, and the cells are painted over a black base.
        /// In category mode the tiles are drawn by <see cref="RenderCategoryTiles"/> instead.
        /// </summary>
        public override void Render(DrawingContext context)
        {
            base.Render(context);

            if (UseCategoryColors)
            {
                RenderCategoryTiles(context);
                return;
            }

            // Each cell starts one device pixel past its snapped edge, so the black base
            // shows as a thin line between the cells.
            double scaling = TopLevel.GetTopLevel(this)?.RenderScaling ?? 1.0;
            // Every cell, including the last column and row, ends one device pixel before the next
            // edge, so black lines also run along the right and bottom sides.
            const int n = _matrixSize;
            double eps = 1 / scaling; // one device pixel
            Span<double> snappedColumns = stackalloc double[n + 1];
            Span<double> snappedRows = stackalloc double[n + 1];
            // E.g. at scaling 1 and width 131, eps is 1 and the edges fall on 0, 10, …, 130, so
            // the cells span 1–10, 11–20, …, 121–130, each 9 wide.
            SnapEdges(snappedColumns, Bounds.Width - eps, scaling);
            SnapEdges(snappedRows, Bounds.Height - eps, scaling);

            context.DrawRectangle(Brushes.Black, null, new Rect(Bounds.Size)); // base under the tiles
            for (var linear = 0; linear < HandOrder.Count; linear++)
            {
                // The remainder picks the horizontal position and the quotient the vertical one,
                // matching the row * 13 + column layout that GetComboGroupAtPosition reads.
                var column = linear / n;
                var row = linear % n;

                double x = snappedColumns[row] + eps;
                double y = snappedRows[column] + eps;
                DrawCellComboGroup(context, PokerHelper.ComboGroupOrder[linear], x, y,
                    snappedColumns[row + 1] - x, snappedRows[column + 1] - y);
            }
        }

        // n+1 device-pixel boundaries across [0..length], index 0 = 0.
        private static void SnapEdges(Span<double> edges, double length, double scaling)
        {
            for (var index = 0; index < edges.Length; index++)
            {
                // Scales to device pixels, rounds, then scales back; e.g. length 99.33 at scaling
                // 1.5 puts edge 1 at round(11.46) / 1.5 = 7.33.
                edges[index] = Math.Round(index * length / _matrixSize * scaling) / scaling;
            }
        }

        // Category mode paints the background, then one rounded tile per cell, coloured by
        // hand type and selection, inset so the background shows between the tiles.
        private void RenderCategoryTiles(DrawingContext context)
        {
            if (SelectedComboGroups == null)
            {
                return;
            }

            // The palette is built on the first category render after attachment and reused for
            // every later frame.
            _categoryPalette ??= CategoryPalette.Resolve(this);

            context.DrawRectangle(Background, null, new Rect(Bounds.Size));

            double cellWidth = Bounds.Width / _matrixSize;
            double cellHeight = Bounds.Height / _matrixSize;
            // Half the gap on each side; e.g. a 20-wide cell gets an 18-wide tile starting 1 in
            // from its left edge.
            double inset = _categoryCellGap / 2;
            // Category tiles are antialiased so the rounded corners draw smoothly; no edge
            // snapping is done in this mode.
            using var _ = context.PushRenderOptions(new RenderOptions { EdgeMode = EdgeMode.Antialias });
            for (var linear = 0; linear < HandOrder.Count; linear++)
            {
                var comboGroup = PokerHelper.ComboGroupOrder[linear];
                // Same row-major layout as the plain grid and the hit test, so clicks land on the
                // tile drawn under them.
                double x = (linear % _matrixSize) * cellWidth;
                double y = (linear / _matrixSize) * cellHeight;

                var tile = new Rect(x + inset,
                                    y + inset,
                                    cellWidth - _categoryCellGap,
                                    cellHeight - _categoryCellGap);

                // The label below is centred in the full cell rather than the inset tile, which
                // puts it at the same spot since the inset is even on all sides.
                var brush = _categoryPalette.For(comboGroup, SelectedComboGroups.Contains(comboGroup));
                context.DrawRectangle(brush, null, new RoundedRect(tile, _categoryCellRadius));

                DrawCellText(context, comboGroup, x, y, cellWidth, cellHeight);
            }
        }

        private void DrawCellComboGroup(DrawingContext context, string comboGroup, double x, double y, double w, double h)
        {
            if (SelectedComboGroups == null)
            {
                return;
            }

            // Unselected cells take Background, so with the default transparent brush the black
            // base shows through the whole cell.
            var brush = SelectedComboGroups.Contains(comboGroup) ? SelectedBrush : Background;
            context.DrawRectangle(brush, null, new Rect(x, y, w, h));
            DrawCellText(context, comboGroup, x, y, w, h);
        }

        /// <summary>
        /// Paints a cell's combo-group label and nothing else. The label size tracks the
        /// cell width, clamped and quantized to half-pixel steps, and the cached texts are
        /// rebuilt only when the size actually changes.
        /// </summary>
        private void DrawCellText(DrawingContext context, string comboGroup, double x, double y, double w, double h)
        {
            if (!ShowLabels)
            {
                return;
            }

            // E.g. w = 21.3 gives 8.52, doubled 17.04, rounded 17, halved 8.5; w = 40 gives 16,
            // clamped to 12; w = 10 gives 4, raised to 7.
            double size = Math.Round(Math.Clamp(w * _labelFontScale, _minLabelFontSize, _maxLabelFontSize) * 2) / 2;
            if (size != _labelFontSize)
            {
                _labelFontSize = size;
                _comboTextCache.Clear();
            }

            if (!_comboTextCache.TryGetValue(comboGroup, out var text))
            {
                // Three-character groups (suited and offsuit) get the normal weight and
                // two-character pairs the semi-bold one.
                text = new FormattedText(comboGroup,
                    CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight,
                    comboGroup.Length == 3 ? _typeFace : _typeFaceBold,
                    _labelFontSize,
                    Foreground);
                _comboTextCache[comboGroup] = text;
            }

            // Centres the label in the cell from the measured text size.
            double textX = x + (w - text.Width) / 2;
            double textY = y + (h - text.Height) / 2;

            context.DrawText(text, new Point(textX, textY));
        }

        /// <summary>
        /// Selects the contiguous slice of <see cref="HandOrder"/> from rank index
        /// <paramref name="lowerValue"/> (strongest) to <paramref name="upperValue"/>, i.e. the
        /// top percentile band of hands.
        /// </summary>
        public void SetHandRange(int lowerValue, int upperValue)
        {
            if (SelectedComboGroups == null)
            {
                return;
            }

            var range = new ObservableCollection<string>();
            // The upper bound is cut at the end of HandOrder and both ends are inclusive; e.g. (0,
            // 4) selects the first five entries, while lower greater than upper yields an empty
            // selection.
            for (var value = lowerValue; value <= upperValue && value < HandOrder.Count; value++)
            {
                range.Add(HandOrder[value]);
            }

            // An equal selection in the same order returns early, so the collection is not
            // replaced and pushed through the two-way binding again.
            if (SelectedComboGroups.SequenceEqual(range))
            {
                return;
            }

            // Assigning a new collection re-subscribes through OnPropertyChanged and drops the
            // user's previous collection instead of editing it.
            SelectedComboGroups = range;
            InvalidateVisual();
        }

        // Describes the current selection, see DescribeRange.
        public string GetRangeText() => DescribeRange(SelectedComboGroups);

        /// <summary>
        /// Combos for a set of hand codes: pairs 6, suited 4, offsuit 12.
        /// </summary>
        public static int CountCombos(IEnumerable<string> comboGroups)
            => comboGroups == null
                ? 0
                : comboGroups.Sum(hand => hand.Length == 2 ? 6 : hand.EndsWith('s') ? 4 : hand.EndsWith('o') ? 12 : 0);

        /// <summary>
        /// Formats a set as its share of all 1326 combos and its combo count,
        /// computed from the set itself.
        /// </summary>
        public static string DescribeRange(IReadOnlyCollection<string> comboGroups)
        {
            // A null or empty set returns fixed text; otherwise the percent and count are
            // formatted with the current culture.
            if (comboGroups == null || comboGroups.Count == 0)
            {
                return "0% of hands (0 combos)";
            }

            // E.g. {AA, AKs, AKo} counts 6 + 4 + 12 = 22 combos.
            int combos = CountCombos(comboGroups);
            // 1326 = 13 pairs × 6 + 78 suited × 4 + 78 offsuit × 12, so a full grid reports 100%.
            double percent = (double)combos / 1326;
            return $"{percent:P1} of hands ({combos:N0} combos)";
        }

        /// <summary>
        /// Returns (firstIndex, lastIndex) of the selected range in
        /// <see cref="HandOrder"/>. Inverse of <see cref="SetHandRange"/>. Returns
        /// (0, 0) when nothing is selected.
        /// </summary>
        public (int first, int last) GetSliderValues()
        {
            if (SelectedComboGroups == null || SelectedComboGroups.Count == 0)
            {
                return (0, 0);
            }

            // Starts past both ends so the first known hand sets both bounds; if no selected hand
            // is in HandOrder the result stays (HandOrder.Count, -1).
            var firstIndex = HandOrder.Count;
            var lastIndex = -1;
            foreach (var comboGroup in SelectedComboGroups)
            {
                var index = HandOrder.IndexOf(comboGroup);
                // Entries not in HandOrder are skipped rather than failing the scan.
                if (index == -1)
                {
                    continue;
                }

                firstIndex = Math.Min(firstIndex, index);
                lastIndex = Math.Max(lastIndex, index);
            }

            // Only the lowest and highest ranks are reported, so a selection with gaps gives the
            // same pair as the filled slice between them; e.g. {AKs, KK} gives (1, 3).
            return (firstIndex, lastIndex);
        }

        /// <summary>
        /// The category tiles' six brushes, a selected and a deselected swatch for pairs,
        /// suited and offsuit hands, resolved from the control's theme resources.
        /// </summary>
        private sealed record CategoryPalette(
            IBrush PairSelected, IBrush PairDeselected,
            IBrush SuitedSelected, IBrush SuitedDeselected,
            IBrush OffsuitSelected, IBrush OffsuitDeselected)
        {
            /// <summary>
            /// Looks up the six brushes in the host's resources in order: the 500 variants for
            /// selected and the 700 variants for deselected.
            /// </summary>
            public static CategoryPalette Resolve(Control host) => new(
                Brush(host, "BrushSuccess500"), Brush(host, "BrushSuccess700"),
                Brush(host, "BrushInfo500"), Brush(host, "BrushInfo700"),
                Brush(host, "BrushError500"), Brush(host, "BrushError700"));

            /// <summary>
            /// Anything that is neither two characters long nor ends in 's' gets the offsuit
            /// brushes.
            /// </summary>
            public IBrush For(string comboGroup, bool isSelected) => comboGroup.Length == 2
                ? (isSelected ? PairSelected : PairDeselected)
                : comboGroup.EndsWith('s')
                    ? (isSelected ? SuitedSelected : SuitedDeselected)
                    : (isSelected ? OffsuitSelected : OffsuitDeselected);

            /// <summary>
            /// A missing key or a non-brush resource falls back to a transparent brush instead of
            /// failing.
            /// </summary>
            private static IBrush Brush(Control host, string key)
                => host.FindResource(key) as IBrush ?? Brushes.Transparent;
        }
    }
}
