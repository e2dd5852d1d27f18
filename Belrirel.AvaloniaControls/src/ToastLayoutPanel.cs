/*
 * Lays out exactly four children by index: icon, message, action and dismiss. MeasureOverride
 * measures them all without limits and sums the widths of the visible ones. If that sum fits, the
 * children sit on one row; if not, the icon, message and dismiss share a top row and the action
 * moves to a row below. The choice is stored in _isStacked, so ArrangeOverride relies on a measure
 * pass having run first.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using System;
using System.Linq;

namespace Belrirel.AvaloniaControls
{
	/// <summary>
	/// Icon | Message | [Action] | Dismiss.
	/// Icon/Message/Dismiss lock to one row; Action drops below when it won't fit.
	/// </summary>
	public class ToastLayoutPanel : Panel
	{
		public static readonly StyledProperty<double> ColumnSpacingProperty =
			AvaloniaProperty.Register<ToastLayoutPanel, double>(nameof(ColumnSpacing), 12);

		public static readonly StyledProperty<double> RowSpacingProperty =
			AvaloniaProperty.Register<ToastLayoutPanel, double>(nameof(RowSpacing), 8);

		static ToastLayoutPanel()
		{
			AffectsMeasure<ToastLayoutPanel>(ColumnSpacingProperty, RowSpacingProperty);
		}

		public double ColumnSpacing
		{
			get => GetValue(ColumnSpacingProperty);
			set => SetValue(ColumnSpacingProperty, value);
		}

		public double RowSpacing
		{
			get => GetValue(RowSpacingProperty);
			set => SetValue(RowSpacingProperty, value);
		}

		private bool _isStacked;

		/// <summary>
		/// Roles come from child order. These properties are only read after HasAllChildren has
		/// been checked.
		/// </summary>
		private Control Icon => Children[0];
		private Control Message => Children[1];
		private Control Action => Children[2];
		private Control Dismiss => Children[3];

		private bool HasAllChildren => Children.Count >= 4;

		protected override Size MeasureOverride(Size availableSize)
		{
			// With fewer than four children the size is zero and no child is measured or arranged.
			if (!HasAllChildren) return default;

			foreach (var child in Children)
				child.Measure(Size.Infinity);

			var inlineWidth = RowWidth(Icon, Message, Action, Dismiss);
			// With icon 24, message 200, action 60, dismiss 24 and spacing 12, the inline width is
			// 308 + 36 = 344. An available width of 300 therefore stacks.
			_isStacked = inlineWidth > availableSize.Width;

			if (!_isStacked)
				return new Size(inlineWidth,
					new[] { Icon, Message, Action, Dismiss }.Max(c => c.DesiredSize.Height));

			// The message is measured again at its column width, so its height reflects wrapping.
			Message.Measure(new Size(MessageColumnWidth(availableSize.Width), double.PositiveInfinity));
			Action.Measure(new Size(availableSize.Width, double.PositiveInfinity));

			return new Size(availableSize.Width, StackedTopHeight() + ActionRowHeight());
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			if (!HasAllChildren) return finalSize;

			double CenterY(Control h) => (finalSize.Height - h.DesiredSize.Height) / 2;

			if (_isStacked)
			{
				// Message beside icon/X; tallest one sets the row height
				ArrangeAt(Icon, 0, 0);
				ArrangeAt(Dismiss, finalSize.Width - Dismiss.DesiredSize.Width, 0);
				Message.Arrange(new Rect(
					LeadingWidth(),
					0,
					MessageColumnWidth(finalSize.Width),
					Message.DesiredSize.Height));

				// Action
				ArrangeAt(Action, Math.Max(0, finalSize.Width - Action.DesiredSize.Width),
					StackedTopHeight() + RowSpacing);
				return finalSize;
			}

			// Inline: message soaks up slack, then centers in it
			ArrangeAt(Icon, 0, CenterY(Icon));
			var tail = RowWidth(Action, Dismiss);
			// For example, with width 400, leading width 36 and tail 96, the slot is 400 − 36 −
			// 108 = 256. A 200-wide message then starts at 36 + 28 = 64.
			var messageSlot = finalSize.Width - LeadingWidth() - (tail > 0 ? tail + ColumnSpacing : 0);
			ArrangeAt(Message, LeadingWidth() + Math.Max(0, (messageSlot - Message.DesiredSize.Width) / 2),
				CenterY(Message));

			var x = finalSize.Width - tail;
			ArrangeAt(Action, x, CenterY(Action));
			// A hidden action leaves x unchanged, so the dismiss button takes the right edge.
			if (Action.IsVisible) x += Action.DesiredSize.Width + ColumnSpacing;
			ArrangeAt(Dismiss, x, CenterY(Dismiss));

			return finalSize;
		}

		private double RowWidth(params Control[] controls)
		{
			var visible = controls.Where(c => c.IsVisible).ToList();
			// Spacing is counted only between visible controls. Three visible controls add two
			// gaps.
			return visible.Count == 0 ? 0 : visible.Sum(c => c.DesiredSize.Width) + ColumnSpacing * (visible.Count - 1);
		}

		private double LeadingWidth() => Icon.IsVisible ? Icon.DesiredSize.Width + ColumnSpacing : 0;
		private double TrailingWidth() => Dismiss.IsVisible ? Dismiss.DesiredSize.Width + ColumnSpacing : 0;

		private double MessageColumnWidth(double width) =>
			Math.Max(0, width - LeadingWidth() - TrailingWidth());

		private double StackedTopHeight() =>
			Math.Max(Message.DesiredSize.Height, Math.Max(Icon.DesiredSize.Height, Dismiss.DesiredSize.Height));

		private double ActionRowHeight() => Action.IsVisible ? RowSpacing + Action.DesiredSize.Height : 0;

		private static void ArrangeAt(Control child, double x, double y) =>
			child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
	}
}
