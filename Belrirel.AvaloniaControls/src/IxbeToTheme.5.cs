/*
 * Builds in code the control template for ItemPicker: a Border holding a three-row Grid, with a
 * header presenter on top, a scrolling items area in the middle and a full-width accept button at
 * the bottom. Each part is registered in the supplied name scope, so the templated control and
 * styles can look it up by name once the template is applied. Most settings are forwarded from the
 * templated parent through TemplateBinding, so values set on the ItemPicker reach the matching
 * parts.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Styles
{
    // ── ItemPicker ─────────────────────────────────────────────────────────────

    private static Control BuildItemPickerTemplate(TemplatedControl parent, INameScope scope)
    {
        var border = new Border
        {
            Name = "border",
        };
        // Registering the root lets styles and code reach it by name within this template's scope.
        scope.Register("border", border);
        // Clipping and corner radius come from the picker, so rounded corners set on it also trim
        // the children drawn inside the border.
        border.Bind(Visual.ClipToBoundsProperty, new TemplateBinding(Visual.ClipToBoundsProperty));
        border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));

        // The header and button rows are sized to their content and the star row takes what is
        // left, so when height is tight the item list shrinks first.
        var grid = new Grid
        {
            RowDefinitions = new RowDefinitions
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(new GridLength(1, GridUnitType.Star)),
                new RowDefinition(GridLength.Auto),
            },
        };
        border.Child = grid;

        var headerPresenter = new ContentPresenter
        {
            Name = "PART_HeaderPresenter",
            Padding = new Thickness(8, 8, 8, 0),
            HorizontalContentAlignment = HorizontalAlignment.Center,
        };
        grid.Children.Add(headerPresenter);
        scope.Register("PART_HeaderPresenter", headerPresenter);
        Grid.SetRow(headerPresenter, 0);
        headerPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ItemPicker.HeaderContentProperty));

        var scrollViewer = new ScrollViewer
        {
            Name = "PART_ScrollViewer",
            Margin = new Thickness(0, 8, 0, 8),
        };
        grid.Children.Add(scrollViewer);
        scope.Register("PART_ScrollViewer", scrollViewer);
        Grid.SetRow(scrollViewer, 1);
        // These properties are attached ScrollViewer properties. Each TemplateBinding reads the
        // same property off the ItemPicker, so setting, for example,
        // ScrollViewer.VerticalScrollBarVisibility on the picker controls this viewer.
        scrollViewer.Bind(ScrollViewer.AllowAutoHideProperty, new TemplateBinding(ScrollViewer.AllowAutoHideProperty));
        scrollViewer.Bind(ScrollViewer.BringIntoViewOnFocusChangeProperty, new TemplateBinding(ScrollViewer.BringIntoViewOnFocusChangeProperty));
        scrollViewer.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty));
        scrollViewer.Bind(ScrollViewer.HorizontalSnapPointsTypeProperty, new TemplateBinding(ScrollViewer.HorizontalSnapPointsTypeProperty));
        scrollViewer.Bind(ScrollViewer.IsDeferredScrollingEnabledProperty, new TemplateBinding(ScrollViewer.IsDeferredScrollingEnabledProperty));
        scrollViewer.Bind(ScrollViewer.IsScrollChainingEnabledProperty, new TemplateBinding(ScrollViewer.IsScrollChainingEnabledProperty));
        scrollViewer.Bind(ScrollViewer.IsScrollInertiaEnabledProperty, new TemplateBinding(ScrollViewer.IsScrollInertiaEnabledProperty));
        scrollViewer.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty));
        scrollViewer.Bind(ScrollViewer.VerticalSnapPointsTypeProperty, new TemplateBinding(ScrollViewer.VerticalSnapPointsTypeProperty));

        var itemsPresenter = new ItemsPresenter
        {
            Name = "PART_ItemsPresenter",
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };
        scrollViewer.Content = itemsPresenter;
        scope.Register("PART_ItemsPresenter", itemsPresenter);
        // The picker's Padding becomes the presenter's margin. That places the padding inside the
        // scrolled content, so it scrolls along with the items.
        itemsPresenter.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
        itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty));

        var acceptButton = new ClearButton
        {
            Name = "PART_AcceptButton",
            MinHeight = 45,
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Center,
            VerticalContentAlignment = VerticalAlignment.Center,
            CornerRadius = new CornerRadius(0),
            FontWeight = FontWeight.Bold,
            Foreground = new ImmutableSolidColorBrush(Colors.White),
        };
        grid.Children.Add(acceptButton);
        scope.Register("PART_AcceptButton", acceptButton);
        Grid.SetRow(acceptButton, 2);
        // The brush comes from the "SuccessBrush" resource as an observable, so it follows
        // resource changes. Template priority ranks below style triggers, which lets the
        // pointer-over setter replace it while hovering.
        acceptButton.Bind(TemplatedControl.BackgroundProperty, acceptButton.GetResourceObservable("SuccessBrush"), BindingPriority.Template);
        acceptButton.Bind(ContentControl.ContentProperty, new TemplateBinding(ItemPicker.AcceptButtonContentProperty));
        // Is<Button> matches Button and any derived type. While the pointer is over the button,
        // the :pointerover class swaps in SuccessContainerBrush, looked up dynamically.
        acceptButton.Styles.Add(new Style(x => x.Is<Button>().Class(":pointerover"))
        {
            Setters =
            {
                new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("SuccessContainerBrush")),
            },
        });

        // Only the root Border is returned, and every other part hangs beneath it.
        return border;
    }
}
