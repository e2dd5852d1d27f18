/*
 * Renders one report-table row entirely in Render, without child controls. It measures to the
 * layout's total width and a fixed height, paints a fill chosen from selection and hover state,
 * then walks the layout's columns left to right, advancing an x cursor by each width and
 * dispatching each column to the board, strategy or value drawer. When PinnedOffset is positive
 * and the first column is a board, that column is skipped in the walk and drawn afterwards at the
 * offset over its own fill, covering the scrolled columns. Tapping a non-totals row runs
 * SelectCommand with that row.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Shared.UserConfiguration.Options;

namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>Draws one row of the report table: the poker board, the strategy bar, and the values, each at its own column.</summary>
/// <remarks>
/// <para>
/// This is a custom <see cref="Control"/> that renders the whole row itself, drawing the board through the shared
/// <see cref="ICardRenderer"/>.
/// </para>
/// <para>
/// The backgrounds — the row fill, the hover highlight, the full-row selection — are drawn here too. A pinned column keeps its
/// own copy of the same fill, so scrolling horizontally never shows the scrolled content through it.
/// </para>
/// </remarks>
public sealed class ReportRowControl : Control
{
	/// <summary>The height of an ordinary row.</summary>
	public const double RowHeight = 47;

	/// <summary>The height of the totals row — deliberately shorter than a real row, so it reads as a footer, not a final hand.</summary>
	public const double TotalsHeight = 41;

	/// <summary>The height of the header.</summary>
	public const double HeaderHeight = 37;

	/// <summary>The width of a board card.</summary>
	private const double CardWidth = 25;

	/// <summary>
	/// With RowHeight 47, each card sits (47 - 35) / 2 = 6 below the top, so it is centred
	/// vertically.
	/// </summary>
	private const double CardHeight = 35;

	/// <summary>The gap between neighbouring cards.</summary>
	private const double CardGap = 3;

	/// <summary>
	/// Horizontal inset inside a cell: cards and the TOTAL label start this far from the left edge,
	/// values end this far from the right edge, and the strategy bar is inset on both sides.
	/// </summary>
	private const double CellPadding = 10;

	/// <summary>The font size every cell draws with.</summary>
	private const double FontSize = 14;

	/// <summary>The font size of the TOTAL cell.</summary>
	private const double TotalsLabelFontSize = 12;

	/// <summary>
	/// The bar is centred vertically; at RowHeight 47 its top is (47 - 22) / 2 = 12.5.
	/// </summary>
	private const double StrategyBarHeight = 22;

	/// <summary>
	/// Font size handed to ReportStrategyPainter for the labels inside bar segments.
	/// </summary>
	private const double BarLabelFontSize = 12;

	/// <summary>The share of a segment one of its labels may occupy before it is left off.</summary>
	private const double MinBarLabelFraction = 0.12;

	/// <summary>
	/// IsTotals on the row picks the measured height and turns off selection; the row's Id is
	/// compared with SelectedBoardIndex.
	/// </summary>
	public static readonly StyledProperty<ReportRow?> RowProperty =
		AvaloniaProperty.Register<ReportRowControl, ReportRow?>(nameof(Row));

	/// <summary>
	/// Columns is walked in order to place cells, and TotalWidth becomes the measured width; with
	/// no layout the width is 0 and nothing is drawn.
	/// </summary>
	public static readonly StyledProperty<ReportTableLayout?> LayoutProperty =
		AvaloniaProperty.Register<ReportRowControl, ReportTableLayout?>(nameof(Layout));

	public static readonly StyledProperty<CardRendererKind> CardStyleProperty =
		AvaloniaProperty.Register<ReportRowControl, CardRendererKind>(nameof(CardStyle));

	public static readonly StyledProperty<IBrush?> ForegroundProperty =
		TextElement.ForegroundProperty.AddOwner<ReportRowControl>();

	/// <summary>
	/// Used for value cells the row reports as dim; when null those cells fall back to Foreground.
	/// </summary>
	public static readonly StyledProperty<IBrush?> DimForegroundProperty =
		AvaloniaProperty.Register<ReportRowControl, IBrush?>(nameof(DimForeground));

	public static readonly StyledProperty<IBrush?> BackgroundProperty =
		Panel.BackgroundProperty.AddOwner<ReportRowControl>();

	public static readonly StyledProperty<IBrush?> SeparatorBrushProperty =
		AvaloniaProperty.Register<ReportRowControl, IBrush?>(nameof(SeparatorBrush));

	public static readonly StyledProperty<IBrush?> BarBackgroundProperty =
		AvaloniaProperty.Register<ReportRowControl, IBrush?>(nameof(BarBackground));

	public static readonly StyledProperty<IBrush?> BarForegroundProperty =
		AvaloniaProperty.Register<ReportRowControl, IBrush?>(nameof(BarForeground));

	/// <summary>
	/// Defaults to -1; a non-totals row whose Id equals this value is drawn as selected.
	/// </summary>
	public static readonly StyledProperty<int> SelectedBoardIndexProperty =
		AvaloniaProperty.Register<ReportRowControl, int>(nameof(SelectedBoardIndex), -1);

	public static readonly StyledProperty<IBrush?> SelectionBrushProperty =
		AvaloniaProperty.Register<ReportRowControl, IBrush?>(nameof(SelectionBrush));

	public static readonly StyledProperty<IBrush?> HoverBrushProperty =
		AvaloniaProperty.Register<ReportRowControl, IBrush?>(nameof(HoverBrush));

	/// <summary>
	/// On a selected row, a strip 2 wide is painted at the left edge, or at PinnedOffset while a
	/// column is pinned.
	/// </summary>
	public static readonly StyledProperty<IBrush?> SelectionAccentBrushProperty =
		AvaloniaProperty.Register<ReportRowControl, IBrush?>(nameof(SelectionAccentBrush));

	/// <summary>
	/// Executed on tap with the tapped row as parameter, only when CanExecute returns true for that
	/// row.
	/// </summary>
	public static readonly StyledProperty<ICommand?> SelectCommandProperty =
		AvaloniaProperty.Register<ReportRowControl, ICommand?>(nameof(SelectCommand));

	/// <summary>
	/// X position at which the pinned board column is redrawn; 0 or less turns pinning off.
	/// </summary>
	public static readonly StyledProperty<double> PinnedOffsetProperty =
		AvaloniaProperty.Register<ReportRowControl, double>(nameof(PinnedOffset), 0);

	/// <summary>
	/// Painted under the row fill inside the pinned cell, so a translucent row fill still hides the
	/// scrolled content beneath it.
	/// </summary>
	public static readonly StyledProperty<IBrush?> PinnedBackgroundProperty =
		AvaloniaProperty.Register<ReportRowControl, IBrush?>(nameof(PinnedBackground));

	static ReportRowControl()
	{
		// IsPointerOver is listed so the hover fill appears and disappears as the pointer enters
		// and leaves.
		AffectsRender<ReportRowControl>(
			RowProperty,
			LayoutProperty,
			CardStyleProperty,
			ForegroundProperty,
			DimForegroundProperty,
			BackgroundProperty,
			SeparatorBrushProperty,
			BarBackgroundProperty,
			BarForegroundProperty,
			SelectedBoardIndexProperty,
			SelectionBrushProperty,
			SelectionAccentBrushProperty,
			HoverBrushProperty,
			IsPointerOverProperty,
			PinnedOffsetProperty,
			PinnedBackgroundProperty);

		// Only these two feed MeasureOverride: Row decides totals versus ordinary height, Layout
		// gives the width.
		AffectsMeasure<ReportRowControl>(RowProperty, LayoutProperty);
	}

	public ReportRowControl() =>
		Belrirel.AvaloniaTheme.ScrollCoasting.AddTappedHandler(this, OnTapped);

	private void OnTapped(object? sender, TappedEventArgs e)
	{
		// A null row and the totals row ignore taps.
		if (Row is not { IsTotals: false } row)
			return;

		if (SelectCommand is { } command && command.CanExecute(row))
			command.Execute(row);
	}

	public ReportRow? Row
	{
		get => GetValue(RowProperty);
		set => SetValue(RowProperty, value);
	}

	public ReportTableLayout? Layout
	{
		get => GetValue(LayoutProperty);
		set => SetValue(LayoutProperty, value);
	}

	public CardRendererKind CardStyle
	{
		get => GetValue(CardStyleProperty);
		set => SetValue(CardStyleProperty, value);
	}

	public IBrush? Foreground
	{
		get => GetValue(ForegroundProperty);
		set => SetValue(ForegroundProperty, value);
	}

	public IBrush? DimForeground
	{
		get => GetValue(DimForegroundProperty);
		set => SetValue(DimForegroundProperty, value);
	}

	public new IBrush? Background
	{
		get => GetValue(BackgroundProperty);
		set => SetValue(BackgroundProperty, value);
	}

	public IBrush? SeparatorBrush
	{
		get => GetValue(SeparatorBrushProperty);
		set => SetValue(SeparatorBrushProperty, value);
	}

	public IBrush? BarBackground
	{
		get => GetValue(BarBackgroundProperty);
		set => SetValue(BarBackgroundProperty, value);
	}

	public IBrush? BarForeground
	{
		get => GetValue(BarForegroundProperty);
		set => SetValue(BarForegroundProperty, value);
	}

	public int SelectedBoardIndex
	{
		get => GetValue(SelectedBoardIndexProperty);
		set => SetValue(SelectedBoardIndexProperty, value);
	}

	public IBrush? SelectionBrush
	{
		get => GetValue(SelectionBrushProperty);
		set => SetValue(SelectionBrushProperty, value);
	}

	public IBrush? HoverBrush
	{
		get => GetValue(HoverBrushProperty);
		set => SetValue(HoverBrushProperty, value);
	}

	public IBrush? SelectionAccentBrush
	{
		get => GetValue(SelectionAccentBrushProperty);
		set => SetValue(SelectionAccentBrushProperty, value);
	}

	public double PinnedOffset
	{
		get => GetValue(PinnedOffsetProperty);
		set => SetValue(PinnedOffsetProperty, value);
	}

	public IBrush? PinnedBackground
	{
		get => GetValue(PinnedBackgroundProperty);
		set => SetValue(PinnedBackgroundProperty, value);
	}

	public ICommand? SelectCommand
	{
		get => GetValue(SelectCommandProperty);
		set => SetValue(SelectCommandProperty, value);
	}

	/// <inheritdoc />
	protected override Size MeasureOverride(Size availableSize) =>
		new(Layout?.TotalWidth ?? 0, Row is { IsTotals: true } ? TotalsHeight : RowHeight);

	/// <inheritdoc />
	public override void Render(DrawingContext context)
	{
		// Without both a row and a layout, not even the background is painted.
		if (Row is not { } row || Layout is not { } layout)
			return;

		var width = Bounds.Width;
		var height = Bounds.Height;

		// The totals row is never drawn selected, even when its Id matches.
		var selected = !row.IsTotals && row.Id == SelectedBoardIndex;
		// Selection wins over hover, and each falls back to Background when its own brush is null;
		// for example, a selected row with no SelectionBrush shows Background.
		var fill = selected ? SelectionBrush ?? Background : IsPointerOver ? HoverBrush ?? Background : Background;
		context.FillRectangle(fill ?? Brushes.Transparent, new Rect(0, 0, width, height));

		// One pen serves the bottom rule, the group dividers and the pinned edges; with no
		// SeparatorBrush none of these lines are drawn. Lines sit at half-unit offsets such as
		// height - 0.5, keeping a one-unit line inside the bounds.
		var rule = SeparatorBrush is { } separator ? new Pen(separator) : null;
		if (rule is not null)
			context.DrawLine(rule, new Point(0, height - 0.5), new Point(width, height - 0.5));

		// The pinned column draws last, over the scroll area, because it is drawn at the scroll offset. Its left edge is always
		// the board: without one there is nothing to pin.
		var pinned = PinnedOffset > 0 && layout.Columns is [{ Kind: ReportColumnKind.Board } board, ..] ? board : default(ReportColumn?);
		// Left x of the current column, the sum of all earlier widths; with widths 120 and 200,
		// the second column starts at 120.
		double cursor = 0;
		foreach (var column in layout.Columns)
		{
			// A group divider goes on the column's left edge, except at x 0 where the row's edge
			// already is.
			if (column.GroupStart && cursor > 0 && rule is not null)
				context.DrawLine(rule, new Point(cursor - 0.5, 0), new Point(cursor - 0.5, height));

			// The pinned column is skipped here, but its width still advances the cursor, so later
			// columns keep their positions.
			if (!ReferenceEquals(column, pinned))
				DrawColumn(context, row, column, cursor, height);
			cursor += column.Width;
		}

		// Drawn after every other column so it lies over them.
		if (pinned is not null)
			DrawPinned(context, row, pinned, fill, rule, height);

		// Drawn last so nothing covers it; Math.Max keeps it at x 0 when PinnedOffset is 0.
		if (selected && SelectionAccentBrush is { } accent)
			context.FillRectangle(accent, new Rect(Math.Max(0, PinnedOffset), 0, 2, height));
	}

	private void DrawColumn(DrawingContext context, ReportRow row, ReportColumn column, double x, double height)
	{
		// Any other kind draws nothing.
		switch (column.Kind)
		{
			case ReportColumnKind.Board:
				DrawBoard(context, row, x, column.Width, height);
				return;
			case ReportColumnKind.Strategy:
				DrawStrategy(context, row, x, column.Width, height);
				return;
			case ReportColumnKind.Value:
				DrawValue(context, row, column, x, column.Width, height);
				return;
		}
	}

	/// <summary>Draws the pinned copy of a column: its own opaque fill over the scrolled content, then the column itself.</summary>
	private void DrawPinned(DrawingContext context, ReportRow row, ReportColumn column, IBrush? fill, Pen? rule, double height)
	{
		// The pinned cell keeps the board column's width but moves to PinnedOffset.
		var cell = new Rect(PinnedOffset, 0, column.Width, height);

		if (PinnedBackground is { } background)
			context.FillRectangle(background, cell);
		// The row fill is painted again here so the pinned cell matches the selection, hover or
		// background of the rest of the row.
		if (fill is not null)
			context.FillRectangle(fill, cell);

		DrawColumn(context, row, column, cell.X, height);

		// The pinned column draws its own bottom and right edges.
		if (rule is null)
			return;
		// The opaque fill above covers the row's bottom rule, so the rule is redrawn across the
		// cell.
		context.DrawLine(rule, new Point(cell.X, height - 0.5), new Point(cell.Right, height - 0.5));
		// A right edge set off by half a unit separates the pinned cell from the content scrolling
		// beneath it.
		context.DrawLine(rule, new Point(cell.Right + 0.5, 0), new Point(cell.Right + 0.5, height));
	}

	private void DrawBoard(DrawingContext context, ReportRow row, double x, double width, double height)
	{
		if (row.IsTotals)
		{
			// The totals row shows a label instead of cards, vertically centred.
			DrawText(context, "TOTAL", x + CellPadding, height / 2, Foreground, FontWeight.Medium, TotalsLabelFontSize);
			return;
		}
		// The board string holds a rank character followed by a suit character per card; under six
		// characters nothing is drawn, and characters after the sixth are ignored.
		if (row.Board.Length < 6)
			return;

		var renderer = CardRenderers.For(CardStyle);
		var top = (height - CardHeight) / 2;
		var left = x + CellPadding;

		// Three cards need 10 + 3 × 25 + 2 × 3 = 91 from the cell's left; the clip keeps them from
		// spilling into the next column when it is narrower.
		using var _ = context.PushClip(new Rect(x, 0, width, height));

		for (var i = 0; i < 3; i++, left += CardWidth + CardGap)
		{
			// The rank character is passed to the renderer as text, unchanged.
			var value = row.Board[i * 2].ToString();
			var suit = SuitOf(row.Board[i * 2 + 1]);
			// Both pushed states are disposed at the end of each iteration, so the translation
			// does not build up between cards.
			using var state = context.PushRenderOptions(new RenderOptions { EdgeMode = EdgeMode.Antialias });
			using var card = context.PushTransform(Matrix.CreateTranslation(left, top));
			renderer.RenderFront(context, value, suit, PokerCardSize.Mini, CardWidth, CardHeight);
		}
	}

	private void DrawStrategy(DrawingContext context, ReportRow row, double x, double width, double height)
	{
		// Example: a 200-wide column leaves a 180-wide track; columns 20 wide or narrower draw no
		// bar.
		var trackWidth = width - 2 * CellPadding;
		if (trackWidth <= 0)
			return;

		ReportStrategyPainter.Draw(
			context,
			row.Strategy,
			new Rect(x + CellPadding, (height - StrategyBarHeight) / 2, trackWidth, StrategyBarHeight),
			BarBackground,
			BarForeground,
			BarLabelFontSize,
			MinBarLabelFraction);
	}

	private void DrawValue(DrawingContext context, ReportRow row, ReportColumn column, double x, double width, double height)
	{
		// A negative or out-of-range index leaves the cell empty rather than throwing.
		if (column.ValueIndex < 0 || column.ValueIndex >= row.Cells.Length)
			return;

		var text = row.Cells[column.ValueIndex];
		// Dim cells use DimForeground, or Foreground when that is null.
		var brush = row.IsDim(column.ValueIndex) ? DimForeground ?? Foreground : Foreground;
		// Right-aligned so the text ends CellPadding before the column's right edge.
		DrawTextRight(context, text, x + width - CellPadding, height / 2, brush, FontWeight.SemiBold);
	}

	private static void DrawText(DrawingContext context, string text, double left, double centerY, IBrush? brush,
		FontWeight weight, double fontSize = FontSize)
	{
		var formatted = Build(text, brush, weight, fontSize);
		// Centres the text on centerY by moving its top up by half its measured height.
		context.DrawText(formatted, new Point(left, centerY - formatted.Height / 2));
	}

	private static void DrawTextRight(DrawingContext context, string text, double right, double centerY, IBrush? brush, FontWeight weight)
	{
		var formatted = Build(text, brush, weight, FontSize);
		// Right alignment: the text starts its own width to the left of the right edge.
		context.DrawText(formatted, new Point(right - formatted.Width, centerY - formatted.Height / 2));
	}

	/// <summary>
	/// InvariantCulture and left-to-right flow with the theme's Montserrat face; a null brush draws
	/// white.
	/// </summary>
	private static FormattedText Build(string text, IBrush? brush, FontWeight weight, double fontSize) =>
		new(text, System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
			new Typeface(Belrirel.AvaloniaTheme.GlobalFonts.Montserrat, FontStyle.Normal, weight, FontStretch.Normal),
			fontSize, brush ?? Brushes.White);

	/// <summary>
	/// Case-insensitive; any character other than c, d or h, including s, maps to spade.
	/// </summary>
	private static PokerCardSuit SuitOf(char suit) => char.ToLowerInvariant(suit) switch
	{
		'c' => PokerCardSuit.Club,
		'd' => PokerCardSuit.Diamond,
		'h' => PokerCardSuit.Heart,
		_ => PokerCardSuit.Spade,
	};
}
