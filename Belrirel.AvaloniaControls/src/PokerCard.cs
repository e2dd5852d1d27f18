/*
 * A control that draws one playing card through a pluggable renderer and animates a flip when the
 * card is revealed. Card is a two-character string such as "Ah", which is split into private Rank
 * and Suit properties. Those properties, together with size, visibility and renderer, trigger a
 * repaint. PokerCardSize drives Width and Height from the size table. Setting IsShowingCards to
 * true starts RevealAnimation. While it runs, Render uses the task state and the current 3D
 * rotation to choose the back, a mirrored front, or the plain front.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Reactive;
using Avalonia.Svg.Skia;
using Avalonia.VisualTree;
using Belrirel.AvaloniaControls.Utilities;
using Poker;
using Rect = Avalonia.Rect;

namespace Belrirel.AvaloniaControls;

public class PokerCard : Control
{
	/// <summary>
	/// Shared default flip: AnimationFactory.SpinY with a one-second duration and circular easing.
	/// </summary>
	private static Animation _defaultRevealAnimation = AnimationFactory
	                                                   .SpinY(0, 180,
	                                                          false,
	                                                          TimeSpan.FromMilliseconds(1000), new CircularEaseInOut(),
	                                                          FillMode.Backward);

	public static readonly StyledProperty<PokerCardSize> PokerCardSizeProperty = AvaloniaProperty.Register<PokerCard, PokerCardSize>(nameof(PokerCardSize),
	Belrirel.AvaloniaControls.PokerCardSize.Normal);

	public static readonly StyledProperty<bool> IsShowingCardsProperty = AvaloniaProperty.Register<PokerCard, bool>(nameof(IsShowingCards), true);

	public static readonly StyledProperty<string?> CardProperty = AvaloniaProperty.Register<PokerCard, string?>(nameof(Card));

	public static readonly StyledProperty<string> RankProperty = AvaloniaProperty.Register<PokerCard, string>(nameof(Rank), string.Empty);

	public static readonly StyledProperty<PokerCardSuit?> SuitProperty = AvaloniaProperty.Register<PokerCard, PokerCardSuit?>(nameof(Suit));

	public static readonly StyledProperty<Animation?> RevealAnimationProperty = AvaloniaProperty.Register<PokerCard, Animation?>(nameof(RevealAnimation));

	/// <summary>How long the flip takes; zero keeps the default one-second flip.</summary>
	public static readonly StyledProperty<TimeSpan> RevealDurationProperty = AvaloniaProperty.Register<PokerCard, TimeSpan>(nameof(RevealDuration));

	public static readonly StyledProperty<ICardRenderer> RendererProperty = AvaloniaProperty.Register<PokerCard, ICardRenderer>(nameof(Renderer));

	/// <summary>
	/// Non-null only while a reveal started by OnIsShowingCardsChanged is in progress; Render uses
	/// it to tell a mid-flip card from a settled one.
	/// </summary>
	protected Task? _revealTask;
	protected CancellationTokenSource? _revealCts;

	static PokerCard()
	{
		// Card is not listed because its handler sets Rank and Suit, which are.
		AffectsRender<PokerCard>(RankProperty, SuitProperty, IsShowingCardsProperty, PokerCardSizeProperty, RendererProperty);

		CardProperty.Changed.AddClassHandler<PokerCard>((card, args) => card.OnCardChanged(args));
		PokerCardSizeProperty.Changed.AddClassHandler<PokerCard>((card, args) => card.OnCardSizeChanged(args));
		IsShowingCardsProperty.Changed.AddClassHandler<PokerCard>((card, args) => card.OnIsShowingCardsChanged(args));
		// A positive duration builds a fresh flip of that length; zero or negative restores the
		// shared default. Either way, it replaces any RevealAnimation set earlier.
		RevealDurationProperty.Changed.AddClassHandler<PokerCard>((card, args) => card.RevealAnimation = card.RevealDuration > TimeSpan.Zero
			? AnimationFactory.SpinY(0, 180, false, card.RevealDuration, new CircularEaseInOut(), FillMode.Backward)
			: _defaultRevealAnimation);
	}

	public PokerCard()
	{
		// SetCurrentValue changes the effective values without making them local values, so styles
		// and bindings can still override them.
		SetCurrentValue(RendererProperty, CardRenderers.Classic);
		// At construction PokerCardSize still holds its default, Normal, so the card starts at
		// 46x65; later changes go through OnCardSizeChanged.
		var newSize = PokerCardSizes.Size[PokerCardSize];
		SetCurrentValue(WidthProperty, newSize.X);
		SetCurrentValue(HeightProperty, newSize.Y);
		SetCurrentValue(RevealAnimationProperty, _defaultRevealAnimation);
	}

	public PokerCardSize PokerCardSize
	{
		get => GetValue(PokerCardSizeProperty);
		set => SetValue(PokerCardSizeProperty, value);
	}

	public bool IsShowingCards
	{
		get => GetValue(IsShowingCardsProperty);
		set => SetValue(IsShowingCardsProperty, value);
	}

	public string? Card
	{
		get => GetValue(CardProperty);
		set => SetValue(CardProperty, value);
	}

	private string Rank
	{
		get => GetValue(RankProperty);
		set => SetValue(RankProperty, value);
	}

	private PokerCardSuit? Suit
	{
		get => GetValue(SuitProperty);
		set => SetValue(SuitProperty, value);
	}

	public Animation? RevealAnimation
	{
		get => GetValue(RevealAnimationProperty);
		set => SetValue(RevealAnimationProperty, value);
	}

	public TimeSpan RevealDuration
	{
		get => GetValue(RevealDurationProperty);
		set => SetValue(RevealDurationProperty, value);
	}

	public ICardRenderer Renderer
	{
		get => GetValue(RendererProperty);
		set => SetValue(RendererProperty, value);
	}

	public override void Render(DrawingContext context)
	{
		// Skips drawing until layout has given the control a real size.
		if (Bounds.Width <= 0 || Bounds.Height <= 0)
			return;

		var width = Bounds.Width;
		var height = Bounds.Height;

		using var state = context.PushRenderOptions(new RenderOptions
		{
			EdgeMode = EdgeMode.Antialias
		});

		// An invalid Card string clears Rank and Suit, and an unknown suit letter leaves only Suit
		// null; both cases, like a hidden card, draw the back.
		if (!IsShowingCards || Rank == null || Suit == null)
		{
			Renderer.RenderBack(context, PokerCardSize, width, height);
			return;
		}

		// With no reveal running, the front is drawn straight.
		if (_revealTask is null)
		{
			Renderer.RenderFront(context, Rank, Suit.Value, PokerCardSize, width, height);
			return;
		}

		if (IsFrontFacing())
		{
			// The task has finished but the handler has not yet cleared it, so the front is drawn
			// unmirrored.
			if (_revealTask?.Status == TaskStatus.RanToCompletion)
			{
				Renderer.RenderFront(context, Rank, Suit.Value, PokerCardSize, width, height);
			}
			else
			{
				// This matrix maps x to Width - x. A rotation past 90 degrees shows the card's
				// mirror image, and this pre-mirroring makes the rank read correctly.
				using var _ = context.PushTransform(new Matrix(-1, 0, 0, 1, Bounds.Width, 0));
				Renderer.RenderFront(context, Rank, Suit.Value, PokerCardSize, width, height);
			}
		}
		else
		{
			Renderer.RenderBack(context, PokerCardSize, width, height);
		}
	}

	/// <summary>
	/// Returns true after a completed reveal, or when exactly one of the X and Y rotation angles
	/// lies strictly between 90 and 270. For example, AngleY 120 alone gives true, while AngleX 120
	/// with AngleY 120 gives false. With no Rotate3DTransform it returns false, so a mid-flip card
	/// shows its back.
	/// </summary>
	private bool IsFrontFacing()
	{
		if (_revealTask?.Status == TaskStatus.RanToCompletion)
			return true;

		var isMirrored = false;

		// Check RenderTransform
		var transform = RenderTransform as Rotate3DTransform;
		// Also finds a rotation nested in a TransformGroup, taking the first one.
		if (transform == null && RenderTransform is TransformGroup group)
		{
			transform = group.Children.OfType<Rotate3DTransform>().FirstOrDefault();
		}

		if (transform != null)
		{
			// The remainder keeps the sign, so Abs maps e.g. -120 to 120.
			var angleX = Math.Abs(transform.AngleX % 360);
			var angleY = Math.Abs(transform.AngleY % 360);

			// If angle is between 90 and 270, it's "behind" the viewer
			if (angleX is > 90 and < 270)
				isMirrored = !isMirrored;
			if (angleY is > 90 and < 270)
				isMirrored = !isMirrored;
		}

		return isMirrored;
	}

	private void OnCardChanged(AvaloniaPropertyChangedEventArgs? args)
	{
		// Expects exactly rank then suit, e.g. "Td" gives rank "T" and Diamond. Null, "10h" or any
		// other length clears both. An uppercase suit letter gives a null Suit.
		if (args?.NewValue is not string card || card.Length != 2)
		{
			Rank = null;
			Suit = null;
			return;
		}

		Rank = card[0].ToString();
		var suit = card[1].ToString();
		Suit = suit switch
		{
			"c" => PokerCardSuit.Club,
			"d" => PokerCardSuit.Diamond,
			"h" => PokerCardSuit.Heart,
			"s" => PokerCardSuit.Spade,
			_ => null
		};
	}

	private void OnCardSizeChanged(AvaloniaPropertyChangedEventArgs? args)
	{
		// A null value is ignored; a size not in PokerCardSizes.Size throws on lookup.
		if (args?.NewValue is not PokerCardSize newValue)
			return;

		(var w, var h) = PokerCardSizes.Size[newValue];

		SetCurrentValue(WidthProperty, w);
		SetCurrentValue(HeightProperty, h);
	}

	private async void OnIsShowingCardsChanged(AvaloniaPropertyChangedEventArgs args)
	{
		// With the control hidden or no animation, nothing animates and _revealTask stays null, so
		// Render draws the final side directly.
		if (!IsVisible || RevealAnimation == null)
			return;

		// Any new toggle, showing or hiding, cancels a flip still in progress.
		if (_revealTask != null && _revealCts != null)
		{
			_revealCts.Cancel();
		}

		// Only revealing animates; hiding just cancels, and the repaint triggered by the property
		// draws the back.
		if (IsShowingCards)
		{
			_revealCts = new CancellationTokenSource();
			_revealTask = RevealAnimation.RunAsync(this, _revealCts.Token);

			await _revealTask;
			// Clearing the task sends Render back to the plain front path.
			_revealTask = null;

			InvalidateVisual(); // Needed to ensure the control is properly repainted when done with reveal animation
		}
	}
}
