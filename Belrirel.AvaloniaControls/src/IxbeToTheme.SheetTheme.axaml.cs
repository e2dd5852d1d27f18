/*
 * Builds in code the control templates and theme for two templated controls: a scrollable page
 * with inline and sticky headers and a back button, and a sheet that slides over a skrim with a
 * grabber bar. Each builder creates the visual tree, registers its named parts in the supplied
 * name scope and ties part properties to the owning control through template bindings. Values
 * keyed by resource are resolved once, when the template is built, through SetFromResource against
 * the owner. CreateSheetTheme packages BuildSheetTemplate into a ControlTheme with default corner
 * radius and brushes that follow dynamic resources.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls
{
    public partial class IxbeToTheme : Styles
    {
        /// <summary>
        /// The root Panel layers the scroll viewer and the back button. Inside the scroll viewer a
        /// second Panel layers a stack, holding the inline header and then the main content, under
        /// the sticky header.
        /// </summary>
        internal static Control BuildScrollableContentPageTemplate(ScrollableContentPage owner, INameScope scope)
        {
            var root = new Panel();

            var scrollViewer = new ScrollViewer { Name = "PART_ScrollViewer" };
            root.Children.Add(scrollViewer);
            // Each named part is registered under the same name as its Name, so lookups through
            // the template's name scope resolve it.
            scope.Register("PART_ScrollViewer", scrollViewer);

            var scrollContent = new Panel();
            scrollViewer.Content = scrollContent;

            var stack = new StackPanel();
            scrollContent.Children.Add(stack);

            var inlineHeader = new ContentPresenter { Name = "PART_InlineHeader" };
            stack.Children.Add(inlineHeader);
            scope.Register("PART_InlineHeader", inlineHeader);
            // If the owner finds no "InlineHeaderMargin" resource, the margin is left at its
            // default rather than failing.
            SetFromResource(owner, inlineHeader, Layoutable.MarginProperty, "InlineHeaderMargin");
            inlineHeader.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ScrollableContentPage.InlineHeaderProperty));

            var mainContent = new ContentPresenter { Name = "PART_MainContent" };
            stack.Children.Add(mainContent);
            scope.Register("PART_MainContent", mainContent);
            mainContent.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));

            // Added to scrollContent after the stack, so it is drawn over the scrolled content and
            // pinned to the top by the alignment below. Its height comes from StickyHeaderHeight.
            var stickyHeader = new ContentPresenter { Name = "PART_StickyHeader" };
            scrollContent.Children.Add(stickyHeader);
            scope.Register("PART_StickyHeader", stickyHeader);
            stickyHeader.Bind(Layoutable.HeightProperty, new TemplateBinding(ScrollableContentPage.StickyHeaderHeightProperty));
            SetFromResource(owner, stickyHeader, ContentPresenter.PaddingProperty, "StickyHeaderPadding");
            // Template priority is the level template bindings use, so a local value set on the
            // part still overrides it.
            stickyHeader.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
            stickyHeader.Bind(ContentPresenter.BackgroundProperty, new TemplateBinding(ScrollableContentPage.StickyHeaderBackgroundProperty));
            stickyHeader.Bind(ContentPresenter.BoxShadowProperty, new TemplateBinding(ScrollableContentPage.TitleShadowProperty));
            stickyHeader.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ScrollableContentPage.StickyHeaderProperty));

            // Added to root after the scroll viewer, so it floats over the page's top edge and
            // does not scroll. It is shown only while HasLeftButton is true and runs
            // LeftButtonCommand.
            var backButton = new BackButton();
            root.Children.Add(backButton);
            backButton.SetValue(Layoutable.MarginProperty, new Thickness(0, 6, 0, 7), BindingPriority.Template);
            backButton.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
            backButton.Classes.Add("m");
            backButton.Bind(Button.CommandProperty, new TemplateBinding(ScrollableContentPage.LeftButtonCommandProperty));
            backButton.Bind(Visual.IsVisibleProperty, new TemplateBinding(ScrollableContentPage.HasLeftButtonProperty));

            return root;
        }

        internal static SolidColorBrush CreateBlackBrush()
        {
            // 0xFF000000 is ARGB with full alpha, giving opaque black.
            return new SolidColorBrush { Color = Color.FromUInt32(0xFF000000) };
        }

        /// <summary>
        /// Corners are rounded only at the top (10, 10, 0, 0), matching a sheet anchored to the
        /// bottom edge.
        /// </summary>
        internal static ControlTheme CreateSheetTheme()
        {
            return new ControlTheme(typeof(Sheet))
            {
                Setters =
                {
                    new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10, 10, 0, 0)),
                    new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("SurfaceContainerBrush")),
                    new Setter(Sheet.SkrimBackgroundProperty, new DynamicResourceExtension("SheetSkrimBackground")),
                    new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Sheet>(BuildSheetTemplate)),
                }
            };
        }

        /// <summary>
        /// The container stacks the skrim and then the sheet border in one cell, so the sheet is
        /// drawn over the skrim.
        /// </summary>
        internal static Control BuildSheetTemplate(Sheet owner, INameScope scope)
        {
            var container = new Panel { Name = "PART_Container" };
            scope.Register("PART_Container", container);

            var skrim = new Panel { Name = "PART_Skrim" };
            container.Children.Add(skrim);
            scope.Register("PART_Skrim", skrim);
            skrim.Bind(Panel.BackgroundProperty, new TemplateBinding(Sheet.SkrimBackgroundProperty).ProvideValue());
            SetFromResource(owner, skrim, Visual.OpacityProperty, "SkrimOpacity");
            // BoolConverters.And makes the skrim visible only when HasSkrim and IsOpen are both
            // true. With HasSkrim true and IsOpen false it stays hidden.
            skrim.Bind(Visual.IsVisibleProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    new TemplateBinding(Sheet.HasSkrimProperty),
                    new TemplateBinding(Sheet.IsOpenProperty),
                }
            });

            // ClipToBounds together with the bound CornerRadius trims child content to the rounded
            // top corners.
            var sheet = new Border { Name = "PART_Sheet" };
            container.Children.Add(sheet);
            scope.Register("PART_Sheet", sheet);
            sheet.SetValue(Decorator.PaddingProperty, new Thickness(0), BindingPriority.Template);
            sheet.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
            sheet.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
            SetFromResource(owner, sheet, Border.BoxShadowProperty, "SheetBoxShadow");
            sheet.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);
            sheet.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());

            // Row 0 (Auto) is sized by the grabber button and row 1 (*) takes the remaining height
            // for the content.
            var grid = new Grid { RowDefinitions = new RowDefinitions("Auto,*") };
            sheet.Child = grid;

            var sheetContent = new ContentPresenter { Name = "PART_SheetContent" };
            grid.Children.Add(sheetContent);
            scope.Register("PART_SheetContent", sheetContent);
            // The content goes in row 1. The grabber stays in row 0 by default, so normally it
            // sits above the content.
            sheetContent.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
            sheetContent.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());

            var grabberButton = new ClearButton { Name = "PART_GrabberButton" };
            grid.Children.Add(grabberButton);
            scope.Register("PART_GrabberButton", grabberButton);
            grabberButton.SetValue(Layoutable.MinHeightProperty, 45d, BindingPriority.Template);
            grabberButton.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
            grabberButton.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
            grabberButton.SetValue(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            // The "overlays-content" class is on while GrabberButtonOverlaysContent is true. The
            // local style below then moves the grabber into row 1, where, added after the content
            // and top-aligned, it overlays the content's top 45 pixels instead of taking its own
            // row.
            grabberButton.BindClass("overlays-content", new TemplateBinding(Sheet.GrabberButtonOverlaysContentProperty), null);
            grabberButton.Bind(Visual.IsVisibleProperty, new TemplateBinding(Sheet.PrefersGrabberVisibleProperty).ProvideValue());
            grabberButton.Styles.Add(new Style(x => x.OfType<Button>().Class("overlays-content"))
            {
                Setters = { new Setter(Grid.RowProperty, 1) }
            });

            // A 40 by 7 pill: a corner radius of 20 is more than half the height, so the ends are
            // fully round. It is drawn white at 25% opacity, and its border follows the
            // "SurfaceBrush" resource when that changes.
            var grabber = new Border();
            grabberButton.Content = grabber;
            grabber.SetValue(Layoutable.WidthProperty, 40d, BindingPriority.Template);
            grabber.SetValue(Layoutable.HeightProperty, 7d, BindingPriority.Template);
            grabber.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            grabber.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(0xFFFFFFFF), BindingPriority.Template);
            grabber.Bind(Border.BorderBrushProperty, new DynamicResourceExtension("SurfaceBrush"));
            grabber.SetValue(Border.BorderThicknessProperty, new Thickness(1), BindingPriority.Template);
            grabber.SetValue(Border.CornerRadiusProperty, new CornerRadius(20), BindingPriority.Template);
            grabber.SetValue(Visual.OpacityProperty, 0.25d, BindingPriority.Template);

            return container;
        }

        /// <summary>
        /// TryFindResource searches the host and its resource scopes. When the key is missing the
        /// target property is left untouched, which keeps its default or any value set earlier.
        /// </summary>
        private static void SetFromResource(IResourceHost host, AvaloniaObject target, AvaloniaProperty property, object key)
        {
            if (host.TryFindResource(key, out var value))
            {
                target.SetValue(property, value, BindingPriority.Template);
            }
        }
    }
}
