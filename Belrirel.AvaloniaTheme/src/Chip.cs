/*
 * A templated chip that can show either a plain Text string or rich Inlines, with optional content
 * slots to its left and right. The four properties are independent; this class does not copy or
 * sync Text and Inlines, so the template decides which of them is displayed.
 */
using Avalonia;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Metadata;

namespace Belrirel.AvaloniaTheme
{
    public class Chip : TemplatedControl
    {
        public static readonly StyledProperty<string> TextProperty =
            AvaloniaProperty.Register<Chip, string>(nameof(Text));

        /// <summary>
        /// The property is registered without a default, because a collection given as a registered
        /// default would be shared by every Chip; the constructor supplies one per instance
        /// instead.
        /// </summary>
        public static readonly StyledProperty<InlineCollection?> InlinesProperty =
            AvaloniaProperty.Register<Chip, InlineCollection?>(nameof(Inlines));

        public static readonly StyledProperty<object?> InnerLeftContentProperty =
            AvaloniaProperty.Register<Chip, object?>(nameof(InnerLeftContent));

        public static readonly StyledProperty<object?> InnerRightContentProperty =
            AvaloniaProperty.Register<Chip, object?>(nameof(InnerRightContent));

        public Chip()
        {
            // Gives each instance its own empty collection, so inline content written as the
            // chip's XAML children has an existing collection to be added to.
            Inlines = new InlineCollection();
        }

        public string Text
        {
            get => GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Marked as the content property, so child elements placed inside a Chip in XAML go into
        /// Inlines rather than Text.
        /// </summary>
        [Content]
        public InlineCollection? Inlines
        {
            get => GetValue(InlinesProperty);
            set => SetValue(InlinesProperty, value);
        }

        public object? InnerLeftContent
        {
            get => GetValue(InnerLeftContentProperty);
            set => SetValue(InnerLeftContentProperty, value);
        }

        public object? InnerRightContent
        {
            get => GetValue(InnerRightContentProperty);
            set => SetValue(InnerRightContentProperty, value);
        }
    }
}
