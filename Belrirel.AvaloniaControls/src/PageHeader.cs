using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Media;
using System.Windows.Input;

namespace Belrirel.AvaloniaControls
{
	/// <summary>
	/// The template must supply a ContentPresenter named PART_HeaderContent.
	/// </summary>
	[TemplatePart("PART_HeaderContent", typeof(ContentPresenter), IsRequired = true)]
	public class PageHeader : ContentControl
	{
		public static readonly StyledProperty<BoxShadows?> TitleShadowProperty =
			AvaloniaProperty.Register<PageHeader, BoxShadows?>(nameof(TitleShadow));

		/// <summary>
		/// The left button is shown by default.
		/// </summary>
		public static readonly StyledProperty<bool> HasLeftButtonProperty =
			AvaloniaProperty.Register<PageHeader, bool>(nameof(HasLeftButton), true);

		public static readonly DirectProperty<PageHeader, ICommand?> LeftButtonCommandProperty =
			AvaloniaProperty.RegisterDirect<PageHeader, ICommand?>(nameof(LeftButtonCommand),
			o => o.LeftButtonCommand,
			(o, v) => o.LeftButtonCommand = v);

		private ICommand? _leftButtonCommand;

		public PageHeader()
		{
			var shadow = new BoxShadows(new BoxShadow()
			{
				Blur = 5,
				Color = Colors.Black,
				OffsetX = 3,
				Spread = 1.0
			});

			// SetCurrentValue sets the default black shadow without a local value, so styles and
			// bindings can still replace it. The shadow is offset 3 to the right only.
			SetCurrentValue(TitleShadowProperty, shadow);
		}

		/// <summary>
		/// Gets or sets the drop shadow used for the title
		/// </summary>
		public BoxShadows? TitleShadow
		{
			get => GetValue(TitleShadowProperty);
			set => SetValue(TitleShadowProperty, value);
		}

		/// <summary>
		/// Gets or sets the visibility for the left button
		/// </summary>
		public bool HasLeftButton
		{
			get => GetValue(HasLeftButtonProperty);
			set => SetValue(HasLeftButtonProperty, value);
		}

		/// <summary>
		/// Gets or sets the command that triggers when the left button is clicked
		/// </summary>
		public ICommand? LeftButtonCommand
		{
			get => _leftButtonCommand;
			// SetAndRaise raises a change notification only when the new command differs from the
			// stored one.
			set => SetAndRaise(LeftButtonCommandProperty, ref _leftButtonCommand, value);
		}
	}
}
