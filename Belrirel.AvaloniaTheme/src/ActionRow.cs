/*
 * Declares a list-row style button with a title, description, icon path and badge, exposed as
 * styled properties for the control template to bind to. It has no behaviour beyond Button's own
 * click handling.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Media;

namespace Belrirel.AvaloniaTheme
{
    /// <summary>
    /// Only the icon box, chevron and badge presenter are declared as named parts; the title and
    /// description are expected to be bound by the template without named parts.
    /// </summary>
    [TemplatePart("PART_IconBox", typeof(Border))]
    [TemplatePart("PART_Chevron", typeof(SingleToneSvg))]
    [TemplatePart("PART_Badge", typeof(ContentPresenter))]
    public class ActionRow : Button
    {
        public string Title
        {
            get => GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
        public string Description
        {
            get => GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }
        public string IconSource
        {
            get => GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }
        /// <summary>
        /// Unlike ActionCard there is no separate template property, so the badge object is shown
        /// however the template's presenter resolves it.
        /// </summary>
        public object Badge
        {
            get => GetValue(BadgeProperty);
            set => SetValue(BadgeProperty, value);
        }

        public static readonly StyledProperty<string> TitleProperty =
            AvaloniaProperty.Register<ActionRow, string>(nameof(Title));
        public static readonly StyledProperty<string> DescriptionProperty =
            AvaloniaProperty.Register<ActionRow, string>(nameof(Description));
        public static readonly StyledProperty<string> IconSourceProperty =
            AvaloniaProperty.Register<ActionRow, string>(nameof(IconSource));
        public static readonly StyledProperty<object> BadgeProperty =
            AvaloniaProperty.Register<ActionRow, object>(nameof(Badge));
    }
}
