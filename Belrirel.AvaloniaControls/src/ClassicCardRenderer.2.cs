/*
 * Draws poker card faces and backs onto an Avalonia DrawingContext, using per-suit brushes, pens
 * and SVG suit images held in dictionaries. RefreshResources builds every cache from the running
 * application's resources and the embedded SVG assets. The constructor calls it, and a later call
 * replaces all the caches. RenderFront layers four things in order: a filled rounded rectangle, a
 * suit image overhanging the right edge and clipped to the card, the centered rank text, and a
 * suit-colored outline. RenderBack draws a gray rounded rectangle with a white outline.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Svg.Skia;
using Poker;

namespace Belrirel.AvaloniaControls;

public class ClassicCardRenderer : ICardRenderer
{
	/// <summary>
	/// Keyed by suit; RenderFront indexes these three caches directly, so a suit absent from any of
	/// them throws KeyNotFoundException.
	/// </summary>
	private Dictionary<PokerCardSuit, SvgImage> _imageCache;
	private Dictionary<PokerCardSuit, IBrush> _suitBrushCache;
	private Dictionary<PokerCardSuit, ImmutablePen> _suitPenCache;
	private ImmutablePen _cardBackPen;
	/// <summary>
	/// Stroke width shared by the suit outlines and the card-back outline.
	/// </summary>
	private const double _penThickness = 2.5;

	private Typeface _typeface;

	public ClassicCardRenderer()
	{
		RefreshResources();
	}

	public void RenderFront(DrawingContext context, string rank, PokerCardSuit suit, PokerCardSize size, double width, double height)
	{
		var cornerSize = PokerCardSizes.CornerSize[size];

		var suitPen = _suitPenCache[suit];
		var suitBrush = _suitBrushCache[suit];
		var image = _imageCache[suit];

		context.DrawRectangle(suitBrush, null, new Rect(0, 0, width, height), cornerSize, cornerSize);

		// The image is scaled to the card height and placed so only its left half falls inside the
		// card; e.g. a 100x100 SVG on a 46x65 card gives scale 0.65, width 65, start 46 - 32.5 =
		// 13.5, and the part past 46 is clipped.
		var imageHeight = height;
		var imagescale = imageHeight / image.Size.Height;
		var imageWidth = imagescale * image.Size.Width;

		var imageHmargin = imageWidth * 0.5;
		var imageStart = width - imageHmargin;

		var clip = new RoundedRect(new Rect(0, 0, width, height), cornerSize, cornerSize);

		// The inner scale applies first and then the outer translation, so the image is drawn in
		// its own units and lands at imageStart; the rounded clip trims the overhang to the card
		// shape.
		using (context.PushClip(clip))
		using (context.PushTransform(Matrix.CreateTranslation(imageStart, 0)))
		using (context.PushTransform(Matrix.CreateScale(imagescale, imagescale)))
		{
			context.DrawImage(image, new Rect(0, 0, image.Size.Width, image.Size.Height));
		}

		// Font size is 60% of the card height; e.g. a 65-pixel-high card gets about 39.
		var text = new FormattedText(rank, System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, _typeface, height * 0.6, Brushes.White);
		// Centers the text inside a 2-pixel inset: 4 is removed from each dimension, and 2 is
		// added back when drawing.
		var x = ((width - 4) - text.Width) / 2;
		var y = ((height - 4) - text.Height) / 2;

		context.DrawText(text, new Point(x + 2, y + 2));
		// The outline is drawn last so it sits on top of the image and text edges.
		context.DrawRectangle(null, suitPen, new Rect(0, 0, width, height), cornerSize, cornerSize);
	}

	public void RenderBack(DrawingContext context, PokerCardSize size, double width, double height)
	{
		var cornerSize = PokerCardSizes.CornerSize[size];

		context.DrawRectangle(Brushes.Gray, _cardBackPen, new Rect(0, 0, width, height), cornerSize, cornerSize);
	}

	/// <summary>
	/// MemberNotNull lets the constructor's call satisfy nullable analysis for all five fields.
	/// </summary>
	[MemberNotNull(nameof(_typeface), nameof(_imageCache), nameof(_suitBrushCache), nameof(_suitPenCache), nameof(_cardBackPen))]
	public void RefreshResources()
	{
		_typeface = new Typeface(GlobalFonts.Montserrat);

		_imageCache = new Dictionary<PokerCardSuit, SvgImage>
		{
			{ PokerCardSuit.Club, CreateImage("avares://Belrirel.AvaloniaControls/Assets/Images/club.svg") },
			{ PokerCardSuit.Diamond, CreateImage("avares://Belrirel.AvaloniaControls/Assets/Images/diamond.svg") },
			{ PokerCardSuit.Heart, CreateImage("avares://Belrirel.AvaloniaControls/Assets/Images/heart.svg") },
			{ PokerCardSuit.Spade, CreateImage("avares://Belrirel.AvaloniaControls/Assets/Images/spade.svg") }
		};

		_suitBrushCache = new Dictionary<PokerCardSuit, IBrush>
		{
			{ PokerCardSuit.Club, FindResource<IBrush>("CardLgBrushClub2") },
			{ PokerCardSuit.Diamond, FindResource<IBrush>("CardLgBrushDiamond2") },
			{ PokerCardSuit.Heart, FindResource<IBrush>("CardLgBrushHeart2") },
			{ PokerCardSuit.Spade, FindResource<IBrush>("CardLgBrushSpade2") }
		};

		_suitPenCache = new Dictionary<PokerCardSuit, ImmutablePen>
		{
			{ PokerCardSuit.Club, new ImmutablePen(FindResource<IBrush>("ClubStroke2").ToImmutable(), _penThickness) },
			{ PokerCardSuit.Diamond, new ImmutablePen(FindResource<IBrush>("DiamondStroke2").ToImmutable(), _penThickness) },
			{ PokerCardSuit.Heart, new ImmutablePen(FindResource<IBrush>("HeartStroke2").ToImmutable(), _penThickness) },
			{ PokerCardSuit.Spade, new ImmutablePen(FindResource<IBrush>("SpadeStroke2").ToImmutable(), _penThickness) }
		};

		_cardBackPen = new ImmutablePen(Brushes.White, _penThickness);
	}

	/// <summary>
	/// Resolves the key through the current application's resources and casts the result to T, so
	/// it needs a running Application.
	/// </summary>
	private static T FindResource<T>(string resourceKey)
	{
		return (T)Application.Current!.FindResource(resourceKey)!;
	}

	/// <summary>
	/// The argument is an avares asset URI, not a resource-dictionary key; SvgSource.Load reads the
	/// SVG when the image is created.
	/// </summary>
	private SvgImage CreateImage(string resourceKey)
	{
		return new SvgImage
		{
			Source = SvgSource.Load(resourceKey, null)
		};
	}
}
