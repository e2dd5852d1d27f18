/*
 * Declares a templated divider control whose only own styled property is Orientation, defaulting
 * to Horizontal, for its template and styles to read.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;

namespace Belrirel.AvaloniaTheme
{
	public class Divider : TemplatedControl
	{
		public static readonly StyledProperty<Orientation> OrientationProperty = AvaloniaProperty.Register<Divider, Orientation>(
			nameof(Orientation),
			defaultValue: Orientation.Horizontal
		);

		public Orientation Orientation
		{
			get => GetValue(OrientationProperty);
			set => SetValue(OrientationProperty, value);
		}
	}
}
