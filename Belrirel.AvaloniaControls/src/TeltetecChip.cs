using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Svg.Skia;
using Belrirel.AvaloniaTheme;
using Belrirel.Core.Scoring;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Draws a chip icon for Rating, or for Score when Rating is Unrated, optionally recolored with
/// TintBrush.
/// </summary>
public class TeltetecChip : Control
{
	// Properties

	public static readonly StyledProperty<DecisionRating> RatingProperty =
		AvaloniaProperty.Register<TeltetecChip, DecisionRating>(nameof(Rating));

	public static readonly StyledProperty<double?> ScoreProperty =
		AvaloniaProperty.Register<TeltetecChip, double?>(nameof(Score));

	public static readonly StyledProperty<IBrush?> TintBrushProperty =
		AvaloniaProperty.Register<TeltetecChip, IBrush?>(nameof(TintBrush));

	public DecisionRating Rating
	{
		get => GetValue(RatingProperty);
		set => SetValue(RatingProperty, value);
	}

	public double? Score
	{
		get => GetValue(ScoreProperty);
		set => SetValue(ScoreProperty, value);
	}

	public IBrush? TintBrush
	{
		get => GetValue(TintBrushProperty);
		set => SetValue(TintBrushProperty, value);
	}

	// Constructors

	static TeltetecChip()
	{
		AffectsRender<TeltetecChip>(ScoreProperty, RatingProperty, TintBrushProperty);
	}

	// Logic

	public override void Render(DrawingContext context)
	{
		// A rating always wins over a score; Score is only read when Rating is Unrated.
		var svg = Rating != DecisionRating.Unrated
			? GetImageForRating(Rating)
			: GetImageForScore(Score);

		var rect = new Rect(0, 0, Bounds.Width, Bounds.Height);
		if (TintBrush is { } tintBrush)
		{
			// Keep the original icon shape and use it as an opacity
			// mask for the requested tint color.
			var shapeMask = new DrawingBrush(new ImageDrawing { ImageSource = svg, Rect = new Rect(svg.Size) }) { Stretch = Stretch.Uniform };
			using (context.PushOpacityMask(shapeMask, rect))
				context.DrawRectangle(tintBrush, null, rect);

			return;
		}

		context.DrawImage(svg, rect);
	}

	private static SvgImage GetImageForRating(DecisionRating rating)
	{
		// Ratings without their own icon fall back to the empty chip.
		return rating switch
		{
			DecisionRating.Brilliant => SvgCache.TeltetecChipBrilliant,
			DecisionRating.Best => SvgCache.TeltetecChipBest,
			DecisionRating.Good => SvgCache.TeltetecChipGood,
			DecisionRating.Inaccuracy => SvgCache.TeltetecChipInaccuracy,
			DecisionRating.Mistake => SvgCache.TeltetecChipMistake,
			DecisionRating.Blunder => SvgCache.TeltetecChipBlunder,
			_ => SvgCache.TeltetecChipEmpty,
		};
	}

	private static SvgImage GetImageForScore(double? score)
	{
		// With no score yet, the empty chip is shown.
		if (score is null)
			return SvgCache.TeltetecChipEmpty;

		// Score bands are 0.8 and up for a check, 0.6 up to just below 0.8 for a warning, and
		// anything lower for an X. For example, 0.75 gives the warning icon.
		if (score >= 0.8)
			return SvgCache.TeltetecChipCheck;

		if (score >= 0.6)
			return SvgCache.TeltetecChipWarning;

		return SvgCache.TeltetecChipX;
	}
}
