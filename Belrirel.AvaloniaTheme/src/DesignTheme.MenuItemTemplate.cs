/*
 * Builds in code the visual tree for a MenuItem template: a panel holding a bordered five-column
 * row (check mark, icon, header, input gesture text, submenu chevron) and a popup that hosts the
 * child items. Each named part is registered in the supplied name scope under its PART_ name.
 * Brushes and the shadow are bound through resource observables, so they follow later resource
 * changes. Geometries and the gesture converter are looked up once through FindStaticResource,
 * which tries this Styles object and then the application. CreateColumn builds the grid columns
 * and gives four of them shared size groups.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Path = Avalonia.Controls.Shapes.Path;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        /// <summary>
        /// Returns the root Panel. nameScope must be the scope the template is being applied in,
        /// because every Register call below adds to it.
        /// </summary>
        private Control BuildMenuItemTemplate(MenuItem menuItem, INameScope nameScope)
        {
            var root = new Panel();

            // MinHeight, Padding and Background come from the templated MenuItem through template
            // bindings, so values set on the item reach this border.
            var layoutRoot = new Border { Name = "PART_LayoutRoot" };
            root.Children.Add(layoutRoot);
            nameScope.Register("PART_LayoutRoot", layoutRoot);
            layoutRoot[!Layoutable.MinHeightProperty] = new TemplateBinding(Layoutable.MinHeightProperty);
            layoutRoot[!Decorator.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
            layoutRoot[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);

            var grid = new Grid();
            layoutRoot.Child = grid;
            // Columns 0 to 4 match the Grid.Column values set on the parts below. Sibling items in
            // one submenu share each named Auto column's width because the child ItemsPresenter is
            // a shared size scope. For example, if one item shows "Ctrl+Shift+S" and another shows
            // no gesture, both still reserve the wider gesture column. The star column has no
            // group and takes the remaining width.
            grid.ColumnDefinitions.Add(CreateColumn(GridLength.Auto, "ToggleIcon"));
            grid.ColumnDefinitions.Add(CreateColumn(GridLength.Auto, "MenuItemIcon"));
            grid.ColumnDefinitions.Add(CreateColumn(new GridLength(1d, GridUnitType.Star), null));
            grid.ColumnDefinitions.Add(CreateColumn(GridLength.Auto, "MenuItemIGT"));
            grid.ColumnDefinitions.Add(CreateColumn(GridLength.Auto, "MenuItemChevron"));

            var toggleIcon = new Path { Name = "PART_ToggleIcon" };
            grid.Children.Add(toggleIcon);
            nameScope.Register("PART_ToggleIcon", toggleIcon);
            toggleIcon.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
            toggleIcon.SetValue(Layoutable.WidthProperty, 16d, BindingPriority.Template);
            toggleIcon.SetValue(Layoutable.HeightProperty, 16d, BindingPriority.Template);
            toggleIcon.SetValue(Layoutable.MarginProperty, new Thickness(0d, 0d, 12d, 0d), BindingPriority.Template);
            toggleIcon.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            // FindStaticResource returns null for a missing key, which leaves Data null so the
            // path draws nothing.
            toggleIcon.SetValue(Path.DataProperty, FindStaticResource("BelrirelMenuCheckMark"), BindingPriority.Template);
            // The check mark starts both invisible and at opacity 0. Anything that shows it has to
            // change both values, because it stays unseen if only one of them changes.
            toggleIcon.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            toggleIcon.SetValue(Visual.OpacityProperty, 0d, BindingPriority.Template);
            toggleIcon.SetValue(Shape.StretchProperty, Stretch.Uniform, BindingPriority.Template);
            // GetResourceObservable resolves the key from the element's place in the tree and
            // pushes a new brush when resources change.
            toggleIcon.Bind(Shape.StrokeProperty, toggleIcon.GetResourceObservable("BrushPurple500"), BindingPriority.Template);
            toggleIcon.SetValue(Shape.StrokeJoinProperty, PenLineJoin.Round, BindingPriority.Template);
            toggleIcon.SetValue(Shape.StrokeLineCapProperty, PenLineCap.Round, BindingPriority.Template);
            toggleIcon.SetValue(Shape.StrokeThicknessProperty, 2d, BindingPriority.Template);

            var iconPresenter = new Viewbox { Name = "PART_IconPresenter" };
            grid.Children.Add(iconPresenter);
            nameScope.Register("PART_IconPresenter", iconPresenter);
            iconPresenter.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
            iconPresenter.SetValue(Layoutable.WidthProperty, 16d, BindingPriority.Template);
            iconPresenter.SetValue(Layoutable.HeightProperty, 16d, BindingPriority.Template);
            iconPresenter.SetValue(Layoutable.MarginProperty, new Thickness(0d, 0d, 12d, 0d), BindingPriority.Template);
            iconPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            // The icon slot also starts hidden, even when the Icon property is set.
            iconPresenter.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            // DownOnly shrinks large icons to fit 16×16 but never enlarges smaller ones.
            iconPresenter.SetValue(Viewbox.StretchDirectionProperty, StretchDirection.DownOnly, BindingPriority.Template);

            var iconContent = new ContentPresenter();
            iconPresenter.Child = iconContent;
            iconContent[!ContentPresenter.ContentProperty] = new TemplateBinding(MenuItem.IconProperty);

            var headerPresenter = new ContentPresenter { Name = "PART_HeaderPresenter" };
            grid.Children.Add(headerPresenter);
            nameScope.Register("PART_HeaderPresenter", headerPresenter);
            headerPresenter.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
            headerPresenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
            headerPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            // MenuItem inherits Header and HeaderTemplate from HeaderedSelectingItemsControl, so
            // these bindings read the item's own header.
            headerPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(HeaderedSelectingItemsControl.HeaderProperty);
            headerPresenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(HeaderedSelectingItemsControl.HeaderTemplateProperty);
            headerPresenter[!ContentPresenter.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
            // Lets an underscore in a string header mark the access key instead of being drawn.
            headerPresenter.SetValue(ContentPresenter.RecognizesAccessKeyProperty, true, BindingPriority.Template);

            var inputGestureText = new TextBlock { Name = "PART_InputGestureText" };
            grid.Children.Add(inputGestureText);
            nameScope.Register("PART_InputGestureText", inputGestureText);
            inputGestureText.SetValue(Grid.ColumnProperty, 3, BindingPriority.Template);
            inputGestureText.SetValue(Layoutable.MarginProperty, new Thickness(24d, 0d, 0d, 0d), BindingPriority.Template);
            inputGestureText.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            inputGestureText.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
            inputGestureText.Bind(TextBlock.ForegroundProperty, inputGestureText.GetResourceObservable("BrushGreyscale400"), BindingPriority.Template);
            // The hard cast throws if the resource exists but is not an IValueConverter. If the
            // resource is absent, it yields null and the binding has no converter.
            inputGestureText[!TextBlock.TextProperty] = new TemplateBinding(MenuItem.InputGestureProperty)
            {
                Converter = (IValueConverter?)FindStaticResource("BelrirelMenuKeyGestureConverter")
            };

            var chevronPath = new Path { Name = "PART_ChevronPath" };
            grid.Children.Add(chevronPath);
            nameScope.Register("PART_ChevronPath", chevronPath);
            chevronPath.SetValue(Grid.ColumnProperty, 4, BindingPriority.Template);
            chevronPath.SetValue(Layoutable.WidthProperty, 6d, BindingPriority.Template);
            chevronPath.SetValue(Layoutable.HeightProperty, 12d, BindingPriority.Template);
            chevronPath.SetValue(Layoutable.MarginProperty, new Thickness(12d, 0d, 0d, 0d), BindingPriority.Template);
            chevronPath.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            chevronPath.SetValue(Path.DataProperty, FindStaticResource("BelrirelMenuChevron"), BindingPriority.Template);
            chevronPath.SetValue(Shape.StretchProperty, Stretch.Uniform, BindingPriority.Template);
            chevronPath.Bind(Shape.StrokeProperty, chevronPath.GetResourceObservable("BrushGreyscale400"), BindingPriority.Template);
            chevronPath.SetValue(Shape.StrokeJoinProperty, PenLineJoin.Round, BindingPriority.Template);
            chevronPath.SetValue(Shape.StrokeLineCapProperty, PenLineCap.Round, BindingPriority.Template);
            chevronPath.SetValue(Shape.StrokeThicknessProperty, 1.5, BindingPriority.Template);

            var popup = new Popup { Name = "PART_Popup" };
            root.Children.Add(popup);
            nameScope.Register("PART_Popup", popup);
            popup.SetValue(Popup.IsLightDismissEnabledProperty, false, BindingPriority.Template);
            // TwoWay lets the popup write false back to IsSubMenuOpen when it closes itself. With
            // light dismiss turned off, clicks outside do not close it.
            popup[!Popup.IsOpenProperty] = new TemplateBinding(MenuItem.IsSubMenuOpenProperty) { Mode = BindingMode.TwoWay };
            popup.SetValue(Popup.PlacementProperty, PlacementMode.RightEdgeAlignedTop, BindingPriority.Template);
            // The offsets cancel the border's margin. Horizontally, -12 plus the 12 left margin
            // puts the visible border's left edge on the item's right edge. Vertically, -12 plus
            // the 4 top margin puts its top 8 units above the item's top.
            popup.SetValue(Popup.HorizontalOffsetProperty, -12d, BindingPriority.Template);
            popup.SetValue(Popup.VerticalOffsetProperty, -12d, BindingPriority.Template);
            // The OS shadow hint is off, and the popup border draws its own Elevation3 box shadow
            // within the margin around it.
            popup.SetValue(Popup.WindowManagerAddShadowHintProperty, false, BindingPriority.Template);

            var popupBorder = new Border();
            popup.Child = popupBorder;
            // The asymmetric margin (12, 4, 12, 12) leaves more room below and beside the border
            // than above it.
            popupBorder.SetValue(Layoutable.MarginProperty, new Thickness(12d, 4d, 12d, 12d), BindingPriority.Template);
            popupBorder.Bind(Border.BackgroundProperty, popupBorder.GetResourceObservable("BrushGreyscale700"), BindingPriority.Template);
            popupBorder.Bind(Border.BorderBrushProperty, popupBorder.GetResourceObservable("BrushGreyscale600"), BindingPriority.Template);
            popupBorder.SetValue(Border.BorderThicknessProperty, new Thickness(2d), BindingPriority.Template);
            popupBorder.Bind(Border.BoxShadowProperty, popupBorder.GetResourceObservable("Elevation3"), BindingPriority.Template);
            popupBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(16d), BindingPriority.Template);
            popupBorder.SetValue(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow), BindingPriority.Template);

            // The inner radius of 14 equals the outer radius of 16 minus the 2-unit border
            // thickness, so clipped content follows the border's inner curve.
            var clipBorder = new Border();
            popupBorder.Child = clipBorder;
            clipBorder.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);
            clipBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(14d), BindingPriority.Template);

            var scrollViewer = new ScrollViewer();
            clipBorder.Child = scrollViewer;
            // Horizontal scrolling is disabled so items are measured to the popup's width.
            // Vertical scrolling appears only when the items overflow.
            scrollViewer.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled, BindingPriority.Template);
            scrollViewer.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto, BindingPriority.Template);

            var itemsPresenter = new ItemsPresenter { Name = "PART_ItemsPresenter" };
            scrollViewer.Content = itemsPresenter;
            nameScope.Register("PART_ItemsPresenter", itemsPresenter);
            itemsPresenter.SetValue(Layoutable.MarginProperty, new Thickness(0d, 8d, 0d, 8d), BindingPriority.Template);
            // Making the child-items presenter a shared size scope limits column sharing to the
            // items of this one submenu. Nested submenus get their own scopes.
            itemsPresenter.SetValue(Grid.IsSharedSizeScopeProperty, true, BindingPriority.Template);
            // Uses the MenuItem's ItemsPanel, so setting ItemsPanel on the item changes how its
            // children are laid out.
            itemsPresenter[!ItemsPresenter.ItemsPanelProperty] = new TemplateBinding(ItemsControl.ItemsPanelProperty);

            return root;
        }

        /// <summary>
        /// Sets the width at Template priority and adds a SharedSizeGroup only when a name is
        /// given. A null name leaves the column sized on its own.
        /// </summary>
        private static ColumnDefinition CreateColumn(GridLength width, string? sharedSizeGroup)
        {
            var column = new ColumnDefinition();
            column.SetValue(ColumnDefinition.WidthProperty, width, BindingPriority.Template);
            if (sharedSizeGroup != null)
            {
                column.SetValue(DefinitionBase.SharedSizeGroupProperty, sharedSizeGroup, BindingPriority.Template);
            }
            return column;
        }

        /// <summary>
        /// Returns the value found at call time, checking this Styles object first and then the
        /// application. A null theme-variant argument is passed to both lookups. Returns null when
        /// neither has the key. Unlike GetResourceObservable, later resource changes never reach
        /// values fetched this way.
        /// </summary>
        private object? FindStaticResource(object key)
        {
            if (TryGetResource(key, null, out var value))
            {
                return value;
            }

            // When Application.Current is null, the lookup stops after this Styles object and
            // returns null.
            if (Application.Current != null && Application.Current.TryGetResource(key, null, out value))
            {
                return value;
            }

            return null;
        }
    }
}
