/*
 * Two selection card controls, one built on ToggleButton and one on RadioButton. Each adds Title
 * and Description text properties and keeps a :single-line pseudo-class in step with whether
 * Description is null.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Belrirel.AvaloniaTheme
{
	public class SelectionToggleCard : ToggleButton, ISelectionCard
	{
		public static readonly StyledProperty<string?> TitleProperty =
			AvaloniaProperty.Register<SelectionToggleCard, string?>(nameof(Title));

		public static readonly StyledProperty<string?> DescriptionProperty =
			AvaloniaProperty.Register<SelectionToggleCard, string?>(nameof(Description));

		static SelectionToggleCard()
		{
			// Only null counts as absent, so an empty-string Description clears :single-line. The
			// handler runs only on changes, so the initial state is set in the constructor.
			DescriptionProperty.Changed.AddClassHandler<SelectionToggleCard>((s, args) =>
			{
				PseudolassesExtensions.Set(s.PseudoClasses, ":single-line", args.NewValue == null);
			});
		}

		public string? Title
		{
			get => GetValue(TitleProperty);
			set => SetValue(TitleProperty, value);
		}

		public string? Description
		{
			get => GetValue(DescriptionProperty);
			set => SetValue(DescriptionProperty, value);
		}

		public SelectionToggleCard()
		{
			// Description starts out null and its default raises no change, so :single-line is set
			// here to match that starting state.
			PseudolassesExtensions.Set(PseudoClasses, ":single-line", true);
		}
	}

	public class SelectionRadioCard : RadioButton, ISelectionCard
	{
		public static readonly StyledProperty<string?> TitleProperty =
			AvaloniaProperty.Register<SelectionRadioCard, string?>(nameof(Title));

		public static readonly StyledProperty<string?> DescriptionProperty =
			AvaloniaProperty.Register<SelectionRadioCard, string?>(nameof(Description));

		static SelectionRadioCard()
		{
			// Same rule as SelectionToggleCard: :single-line is on exactly when Description is
			// null.
			DescriptionProperty.Changed.AddClassHandler<SelectionRadioCard>((s, args) =>
			{
				PseudolassesExtensions.Set(s.PseudoClasses, ":single-line", args.NewValue == null);
			});
		}

		public string? Title
		{
			get => GetValue(TitleProperty);
			set => SetValue(TitleProperty, value);
		}

		public string? Description
		{
			get => GetValue(DescriptionProperty);
			set => SetValue(DescriptionProperty, value);
		}

		public SelectionRadioCard()
		{
			PseudolassesExtensions.Set(PseudoClasses, ":single-line", true);
		}
	}
}
