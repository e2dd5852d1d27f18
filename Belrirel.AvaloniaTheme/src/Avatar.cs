/*
 * Adds a single IsPro flag, defaulting to false, to a ContentControl so that its template or
 * styles can change the avatar's look.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace Belrirel.AvaloniaTheme
{
    public class Avatar : ContentControl
    {
        public bool IsPro
        {
            get => GetValue(IsProProperty);
            set => SetValue(IsProProperty, value);
        }

        public static readonly StyledProperty<bool> IsProProperty =
            AvaloniaProperty.Register<Avatar, bool>(nameof(IsPro), defaultValue: false);
    }
}
