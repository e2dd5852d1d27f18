/*
 * Pixel dimensions and corner radii for each card size. PokerCard takes Width from X and Height
 * from Y of Size, and renderers read CornerSize for their rounded rectangles. Looking up a size
 * missing from either table throws.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Collections;

namespace Belrirel.AvaloniaControls;

public static class PokerCardSizes
{
	/// <summary>
	/// Medium and Portrait share the same dimensions and the same corner radius.
	/// </summary>
	public static readonly Dictionary<PokerCardSize, Point> Size = new()
	{
		[PokerCardSize.Mini] = new Point(15, 23),
		[PokerCardSize.Small] = new Point(24, 34),
		[PokerCardSize.Medium] = new Point(32, 45),
		[PokerCardSize.Portrait] = new Point(32, 45),
		[PokerCardSize.Normal] = new Point(46, 65),
		[PokerCardSize.Board] = new Point(58, 82),
		[PokerCardSize.Large] = new Point(70, 100),
		[PokerCardSize.Giant] = new Point(350, 500)
	};

	public static readonly Dictionary<PokerCardSize, double> CornerSize = new()
	{
		[PokerCardSize.Mini] = 2,
		[PokerCardSize.Small] = 3,
		[PokerCardSize.Medium] = 4,
		[PokerCardSize.Portrait] = 4,
		[PokerCardSize.Normal] = 8,
		[PokerCardSize.Board] = 10,
		[PokerCardSize.Large] = 12,
		[PokerCardSize.Giant] = 24
	};
}
