/*
 * Declares a button-based card for creating something, exposing Title, Description and IconSource
 * as styled properties for its template. It carries no logic; its only difference from a plain
 * property bag is a default icon path.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Shapes;

namespace Belrirel.AvaloniaTheme
{
    /// <summary>
    /// Here PART_Border is declared as a Rectangle, not a Border, so templates built for
    /// ActionCard's part types do not match this one.
    /// </summary>
    [TemplatePart("PART_Border", typeof(Rectangle))]
    [TemplatePart("PART_IconBadge", typeof(Border))]
    [TemplatePart("PART_Icon", typeof(Control))]
    [TemplatePart("PART_Title", typeof(TextBlock))]
    [TemplatePart("PART_Description", typeof(TextBlock))]
    public class CreateActionCard : Button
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

        public static readonly StyledProperty<string> TitleProperty =
            AvaloniaProperty.Register<CreateActionCard, string>(nameof(Title));
        public static readonly StyledProperty<string> DescriptionProperty =
            AvaloniaProperty.Register<CreateActionCard, string>(nameof(Description));
        /// <summary>
        /// Defaults to an SVG asset inside this assembly's Assets/Icons folder, so a card that
        /// never sets IconSource still has an icon path to bind to.
        /// </summary>
        public static readonly StyledProperty<string> IconSourceProperty =
            AvaloniaProperty.Register<CreateActionCard, string>(nameof(IconSource),
                "avares://Belrirel.AvaloniaTheme/Assets/Icons/interface-add-1.svg");
    }
}
