/*
 * Defines a clickable card: a Button subclass that only declares styled properties (title,
 * description, badge, icon path, size, transform and brushes) for a control template to bind to.
 * It holds no logic of its own, so layout and rendering come from the template and the styles
 * applied to it. Because every value is a StyledProperty, it can be set directly, bound, or
 * supplied by a style setter.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Media;

namespace Belrirel.AvaloniaTheme
{
    /// <summary>
    /// These attributes only declare the names and types a template is expected to provide; this
    /// class never looks the parts up, so renaming one in a template breaks nothing here, only in
    /// styles that target it.
    /// </summary>
    [TemplatePart("PART_Border", typeof(Border))]
    [TemplatePart("PART_Clip", typeof(ClippingBorder))]
    [TemplatePart("PART_Icon", typeof(SingleToneSvg))]
    [TemplatePart("PART_Title", typeof(TextBlock))]
    [TemplatePart("PART_Description", typeof(TextBlock))]
    [TemplatePart("PART_Badge", typeof(ContentPresenter))]
    public class ActionCard : Button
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

        /// <summary>
        /// Badge takes any object, and BadgeTemplate is a separate IDataTemplate; nothing in this
        /// class links them, so any pairing between the two has to be done in the control template.
        /// </summary>
        public object Badge
        {
            get => GetValue(BadgeProperty);
            set => SetValue(BadgeProperty, value);
        }

        public IDataTemplate BadgeTemplate
        {
            get => GetValue(BadgeTemplateProperty);
            set => SetValue(BadgeTemplateProperty, value);
        }

        /// <summary>
        /// IconSource is a plain string rather than a loaded image, so resolving and loading the
        /// icon is left to whatever element the template binds it to; when unset it is null.
        /// </summary>
        public string IconSource
        {
            get => GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        public double IconWidth
        {
            get => GetValue(IconWidthProperty);
            set => SetValue(IconWidthProperty, value);
        }

        public double IconHeight
        {
            get => GetValue(IconHeightProperty);
            set => SetValue(IconHeightProperty, value);
        }

        /// <summary>
        /// IconTransform, IconFill and IconStroke have no registered default, so they are null
        /// until a style or binding sets them.
        /// </summary>
        public ITransform IconTransform
        {
            get => GetValue(IconTransformProperty);
            set => SetValue(IconTransformProperty, value);
        }

        public IBrush IconFill
        {
            get => GetValue(IconFillProperty);
            set => SetValue(IconFillProperty, value);
        }

        public IBrush IconStroke
        {
            get => GetValue(IconStrokeProperty);
            set => SetValue(IconStrokeProperty, value);
        }

        public static readonly StyledProperty<string> TitleProperty =
            AvaloniaProperty.Register<ActionCard, string>(nameof(Title));
        public static readonly StyledProperty<string> DescriptionProperty =
            AvaloniaProperty.Register<ActionCard, string>(nameof(Description));
        public static readonly StyledProperty<object> BadgeProperty =
            AvaloniaProperty.Register<ActionCard, object>(nameof(Badge));
        public static readonly StyledProperty<IDataTemplate> BadgeTemplateProperty =
            AvaloniaProperty.Register<ActionCard, IDataTemplate>(nameof(BadgeTemplate));
        public static readonly StyledProperty<string> IconSourceProperty =
            AvaloniaProperty.Register<ActionCard, string>(nameof(IconSource));
        /// <summary>
        /// IconWidth and IconHeight default to 96 each; every other property here falls back to its
        /// type's default, which is null for all of them.
        /// </summary>
        public static readonly StyledProperty<double> IconWidthProperty =
            AvaloniaProperty.Register<ActionCard, double>(nameof(IconWidth), 96);
        public static readonly StyledProperty<double> IconHeightProperty =
            AvaloniaProperty.Register<ActionCard, double>(nameof(IconHeight), 96);
        public static readonly StyledProperty<ITransform> IconTransformProperty =
            AvaloniaProperty.Register<ActionCard, ITransform>(nameof(IconTransform));
        public static readonly StyledProperty<IBrush> IconFillProperty =
            AvaloniaProperty.Register<ActionCard, IBrush>(nameof(IconFill));
        public static readonly StyledProperty<IBrush> IconStrokeProperty =
            AvaloniaProperty.Register<ActionCard, IBrush>(nameof(IconStroke));
    }
}
