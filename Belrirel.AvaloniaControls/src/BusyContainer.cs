namespace Belrirel.AvaloniaControls;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Styling;

/// <summary>
/// The template must supply a content and a message presenter; the overlay and indicator presenter
/// are optional, so styles should not assume they exist.
/// </summary>
[PseudoClasses(_busyPseudoclass)]
[TemplatePart("PART_ContentPresenter", typeof(ContentPresenter), IsRequired = true)]
[TemplatePart("PART_MessagePresenter", typeof(ContentPresenter), IsRequired = true)]
[TemplatePart("PART_Overlay", typeof(Control), IsRequired = false)]
[TemplatePart("PART_IndicatorPresenter", typeof(ContentPresenter), IsRequired = false)]
public class BusyContainer : ContentControl
{
	/// <summary>
	/// Styles select on this pseudo-class, so the string must match the selector text used in the
	/// control's theme.
	/// </summary>
	private const string _busyPseudoclass = ":busy";

	/// <summary>Defines the <see cref="IsBusy"/> property.</summary>
	public static readonly StyledProperty<bool> IsBusyProperty =
		AvaloniaProperty.Register<BusyContainer, bool>(nameof(IsBusy));

	/// <summary>Defines the <see cref="Message"/> property.</summary>
	public static readonly StyledProperty<object?> MessageProperty =
		AvaloniaProperty.Register<BusyContainer, object?>(nameof(Message));

	/// <summary>Defines the <see cref="Indicator"/> property.</summary>
	public static readonly StyledProperty<object?> IndicatorProperty =
		AvaloniaProperty.Register<BusyContainer, object?>(nameof(Indicator));

	/// <summary>Defines the <see cref="IndicatorTheme"/> property.</summary>
	public static readonly StyledProperty<ControlTheme?> IndicatorThemeProperty =
		AvaloniaProperty.Register<BusyContainer, ControlTheme?>(nameof(IndicatorTheme));

	/// <summary>Defines the <see cref="MessageForeground"/> property.</summary>
	public static readonly StyledProperty<IBrush?> MessageForegroundProperty =
		AvaloniaProperty.Register<BusyContainer, IBrush?>(nameof(MessageForeground));

	/// <summary>Defines the <see cref="OverlayBackground"/> property.</summary>
	public static readonly StyledProperty<IBrush?> OverlayBackgroundProperty =
		AvaloniaProperty.Register<BusyContainer, IBrush?>(nameof(OverlayBackground));

	/// <summary>
	/// Registering the handler once per class keeps the pseudo-class in step with IsBusy for every
	/// instance, whether the value comes from code, binding or style.
	/// </summary>
	static BusyContainer()
	{
		IsBusyProperty.Changed.AddClassHandler<BusyContainer>((container, args) =>
		{
			// Only a true value turns the pseudo-class on; false clears it.
			container.PseudoClasses.Set(_busyPseudoclass, args.NewValue is true);
		});
	}

	/// <summary>
	/// Get or set whether the container indicator is visible.
	/// </summary>
	public bool IsBusy
	{
		get => GetValue(IsBusyProperty);
		set => SetValue(IsBusyProperty, value);
	}

	/// <summary>
	/// The content to view within the container when busy.
	/// </summary>
	public object? Message
	{
		get => GetValue(MessageProperty);
		set => SetValue(MessageProperty, value);
	}

	/// <summary>
	/// The content to be shown as an indicator when IsBusy is true.
	/// </summary>
	public object? Indicator
	{
		get => GetValue(IndicatorProperty);
		set => SetValue(IndicatorProperty, value);
	}

	/// <summary>
	/// The theme of the busy indicator.
	/// </summary>
	public ControlTheme? IndicatorTheme
	{
		get => GetValue(IndicatorThemeProperty);
		set => SetValue(IndicatorThemeProperty, value);
	}

	/// <summary>
	/// Gets or sets the MessageForeground property value.
	/// </summary>
	public IBrush? MessageForeground
	{
		get => GetValue(MessageForegroundProperty);
		set => SetValue(MessageForegroundProperty, value);
	}

	/// <summary>
	/// Gets or sets the OverlayBackground property value.
	/// </summary>
	public IBrush? OverlayBackground
	{
		get => GetValue(OverlayBackgroundProperty);
		set => SetValue(OverlayBackgroundProperty, value);
	}
}
