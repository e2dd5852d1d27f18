/*
 * Builds two pieces of a theme in code: the visual tree of a toast template and the control theme
 * for a progress tracker. Build_29 creates a bordered card whose content is a single Panel holding
 * two alternative layouts, and only one is visible at a time depending on whether the toast has a
 * title. Every part pulls its data, commands and visibility from the templated toast through
 * template bindings, so the tree holds no state of its own. Build_30 returns a ControlTheme whose
 * template content is produced later by Build_31, using the same service-provider context.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls
{
    public partial class IxbeToTheme : Styles
    {
        private partial class bt
        {
            public static object Build_29(IServiceProvider p)
            {
                // The context built from the service provider supplies the name scope used below
                // and is handed to each Svg so the icons can resolve their paths.
                var context = CreateContext(p);

                var border = new Border { Name = "PART_ToastBorder" };
                // Registering the border in the template's name scope lets it be found by the name
                // PART_ToastBorder once the template is applied.
                context.AvaloniaNameScope.Register("PART_ToastBorder", border);
                // Template priority outranks style setters, but a local value set on this element
                // still overrides these defaults.
                border.SetValue(Decorator.PaddingProperty, new Thickness(16), BindingPriority.Template);
                border.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
                border.SetValue(Border.BorderThicknessProperty, new Thickness(2), BindingPriority.Template);
                // Two stacked black shadows with different alpha: a wide soft one (offset 22, blur
                // 48) and a tighter one (offset 6, blur 16).
                border.SetValue(Border.BoxShadowProperty, BoxShadows.Parse("0 22 48 0 #33000000, 0 6 16 0 #52000000"), BindingPriority.Template);
                border.SetValue(Border.CornerRadiusProperty, new CornerRadius(16), BindingPriority.Template);
                // The border's opacity follows the toast's StackOpacity, so the whole card,
                // content included, fades with that value.
                border.Bind(Visual.OpacityProperty, new TemplateBinding(Toast.StackOpacityProperty));
                border.Bind(Visual.ZIndexProperty, new TemplateBinding(Visual.ZIndexProperty));

                // A Panel overlays its children in the same space; because the two layouts below
                // have opposite visibility conditions, only one takes up room.
                var panel = new Panel();
                border.Child = panel;

                // Compact layout, used when the toast has no title
                var compactLayout = new ToastLayoutPanel();
                panel.Children.Add(compactLayout);
                // Title null or "" makes IsNullOrEmpty return true and shows this layout; a title
                // such as "Saved" hides it and shows the full layout instead.
                compactLayout.Bind(Visual.IsVisibleProperty, new TemplateBinding(Toast.TitleProperty)
                {
                    Converter = StringConverters.IsNullOrEmpty
                });

                // Both icons are bound to the same IconPath, so the image does not change when the
                // toast switches layouts.
                var compactIcon = new Avalonia.Svg.Skia.Svg(context);
                compactLayout.Children.Add(compactIcon);
                compactIcon.SetValue(Layoutable.WidthProperty, 20d, BindingPriority.Template);
                compactIcon.SetValue(Layoutable.HeightProperty, 20d, BindingPriority.Template);
                compactIcon.Bind(Avalonia.Svg.Skia.Svg.PathProperty, new TemplateBinding(Toast.IconPathProperty));

                var compactMessage = new TextBlock();
                compactLayout.Children.Add(compactMessage);
                compactMessage.Bind(TextBlock.TextProperty, new TemplateBinding(Toast.MessageProperty));
                // Wrapping lets a long message grow the toast vertically instead of being clipped
                // sideways.
                compactMessage.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

                var compactAction = new ClearButton();
                compactLayout.Children.Add(compactAction);
                // Zero minimum size and padding make the action button shrink to its underlined
                // text so it reads as a link.
                compactAction.SetValue(Layoutable.MinWidthProperty, 0d, BindingPriority.Template);
                compactAction.SetValue(Layoutable.MinHeightProperty, 0d, BindingPriority.Template);
                compactAction.SetValue(TemplatedControl.PaddingProperty, new Thickness(0), BindingPriority.Template);
                compactAction.Bind(Button.CommandProperty, new TemplateBinding(Toast.ActionCommandProperty));
                // The action button only appears when HasAction is true, independent of whether
                // ActionCommand is set.
                compactAction.Bind(Visual.IsVisibleProperty, new TemplateBinding(Toast.HasActionProperty));

                var compactActionText = new TextBlock();
                compactAction.Content = compactActionText;
                compactActionText.Bind(TextBlock.TextProperty, new TemplateBinding(Toast.ActionTextProperty));
                compactActionText.SetValue(TextBlock.TextDecorationsProperty, TextDecorations.Underline, BindingPriority.Template);

                var compactDismiss = new CloseButton();
                compactLayout.Children.Add(compactDismiss);
                compactDismiss.Classes.Add("s");
                // Both dismiss buttons run the same DismissCommand and share the ShowDismiss
                // visibility, so the dismiss behaviour is identical in either layout.
                compactDismiss.Bind(Button.CommandProperty, new TemplateBinding(Toast.DismissCommandProperty));
                compactDismiss.Bind(Visual.IsVisibleProperty, new TemplateBinding(Toast.ShowDismissProperty));

                // Full layout, used when the toast has a title
                var fullLayout = new StackPanel();
                panel.Children.Add(fullLayout);
                // This converter is the exact complement of the one on the compact layout, so
                // exactly one of the two layouts is visible for any title value.
                fullLayout.Bind(Visual.IsVisibleProperty, new TemplateBinding(Toast.TitleProperty)
                {
                    Converter = StringConverters.IsNotNullOrEmpty
                });
                fullLayout.SetValue(StackPanel.SpacingProperty, 8d, BindingPriority.Template);

                var header = new Grid();
                fullLayout.Children.Add(header);
                // Column 0 holds the icon, column 1 is a fixed 12-pixel gap, column 2 takes all
                // remaining width for the texts, and column 3 fits the dismiss button; with 300
                // pixels of width, a 20-pixel icon and a 24-pixel button, the texts get 244.
                header.ColumnDefinitions = new ColumnDefinitions("Auto,12,*,Auto");

                var fullIcon = new Avalonia.Svg.Skia.Svg(context);
                header.Children.Add(fullIcon);
                fullIcon.SetValue(Layoutable.WidthProperty, 20d, BindingPriority.Template);
                fullIcon.SetValue(Layoutable.HeightProperty, 20d, BindingPriority.Template);
                // The 2-pixel top margin, with top alignment, lines the icon up with the first
                // line of the 16-point title rather than centring it on the whole text block.
                fullIcon.SetValue(Layoutable.MarginProperty, new Thickness(0, 2, 0, 0), BindingPriority.Template);
                fullIcon.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
                fullIcon.Bind(Avalonia.Svg.Skia.Svg.PathProperty, new TemplateBinding(Toast.IconPathProperty));

                var texts = new StackPanel();
                header.Children.Add(texts);
                texts.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
                texts.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);

                var title = new TextBlock();
                texts.Children.Add(title);
                title.SetValue(TextBlock.FontSizeProperty, 16d, BindingPriority.Template);
                title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                title.Bind(TextBlock.TextProperty, new TemplateBinding(Toast.TitleProperty));
                title.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

                var message = new TextBlock();
                texts.Children.Add(message);
                message.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
                message.SetValue(TextBlock.FontWeightProperty, FontWeight.Medium, BindingPriority.Template);
                // Reduced opacity and a smaller size set the message apart from the title beneath
                // it.
                message.SetValue(Visual.OpacityProperty, 0.8, BindingPriority.Template);
                message.Bind(TextBlock.TextProperty, new TemplateBinding(Toast.MessageProperty));
                message.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

                var fullDismiss = new CloseButton();
                header.Children.Add(fullDismiss);
                fullDismiss.SetValue(Grid.ColumnProperty, 3, BindingPriority.Template);
                fullDismiss.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
                fullDismiss.Classes.Add("s");
                fullDismiss.Bind(Button.CommandProperty, new TemplateBinding(Toast.DismissCommandProperty));
                fullDismiss.Bind(Visual.IsVisibleProperty, new TemplateBinding(Toast.ShowDismissProperty));

                // Unlike the compact layout, the action sits on its own row below the header and
                // is pushed to the right edge.
                var fullAction = new ClearButton();
                fullLayout.Children.Add(fullAction);
                fullAction.SetValue(Layoutable.MinWidthProperty, 0d, BindingPriority.Template);
                fullAction.SetValue(Layoutable.MinHeightProperty, 0d, BindingPriority.Template);
                fullAction.SetValue(TemplatedControl.PaddingProperty, new Thickness(0), BindingPriority.Template);
                fullAction.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
                fullAction.Bind(Button.CommandProperty, new TemplateBinding(Toast.ActionCommandProperty));
                fullAction.Bind(Visual.IsVisibleProperty, new TemplateBinding(Toast.HasActionProperty));

                var fullActionText = new TextBlock();
                fullAction.Content = fullActionText;
                fullActionText.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
                fullActionText.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                fullActionText.Bind(TextBlock.TextProperty, new TemplateBinding(Toast.ActionTextProperty));
                fullActionText.SetValue(TextBlock.TextDecorationsProperty, TextDecorations.Underline, BindingPriority.Template);

                // The border is the template root; the caller attaches it to the toast once the
                // template is applied.
                return border;
            }

            /// <summary>
            /// The unsafe modifier is needed to take the function pointer to Build_31 used for the
            /// deferred template content.
            /// </summary>
            public static unsafe object Build_30(IServiceProvider p)
            {
                var context = CreateContext(p);
                var theme = new ControlTheme(typeof(ProgressTracker));
                // Dynamic resources are looked up at runtime, so the track and progress brushes
                // follow whatever theme resources are in scope and update if those change.
                theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")));
                theme.Setters.Add(new Setter(ProgressTracker.ProgressBrushProperty, new DynamicResourceExtension("GradientPurple1")));
                // A radius of 100 exceeds typical bar heights, giving the track the largest
                // rounding its height allows.
                theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(100)));
                // The template content is not built here; the deferred factory calls Build_31 with
                // this context each time the template is needed.
                theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_31, context)
                }));
                // Setters apply in order to any ProgressTracker using this theme, and values set
                // directly on a control still take precedence over them.
                return theme;
            }
        }
    }
}
