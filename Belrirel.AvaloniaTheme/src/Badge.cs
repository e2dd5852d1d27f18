/*
 * Three templated badge controls with no logic: a dot with no properties, a status badge carrying
 * Text, and a count badge carrying CountText.
 */
using Avalonia;
using Avalonia.Controls.Primitives;

namespace Belrirel.AvaloniaTheme
{
    public class BadgeDot : TemplatedControl
    {
    }

    public class BadgeStatus : TemplatedControl
    {
        public string Text
        {
            get => GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
        public static readonly StyledProperty<string> TextProperty =
            AvaloniaProperty.Register<BadgeStatus, string>(nameof(Text));
    }

    public class BadgeCount : TemplatedControl
    {
        /// <summary>
        /// The count is stored as already formatted text, not a number, so no parsing, range check
        /// or capping happens here.
        /// </summary>
        public string CountText
        {
            get => GetValue(CountTextProperty);
            set => SetValue(CountTextProperty, value);
        }
        public static readonly StyledProperty<string> CountTextProperty =
            AvaloniaProperty.Register<BadgeCount, string>(nameof(CountText));
    }
}
