/*
 * Builds the Avalonia control theme for ContextMenu: a set of style setters plus a control
 * template whose visual tree comes from BuildMenuPanel. The setters pull the background and border
 * brushes from dynamic resources and fix the geometry, cursor, focusability and scrollbar
 * placement. The template binds those values onto an outer Border, which clips an inner
 * ScrollViewer wrapping the ItemsPresenter. Both named parts are registered in the template's name
 * scope, so ContextMenu can find them by name when the template is applied.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Styling;
using Avalonia.Controls.Presenters;
using Avalonia.Markup.Xaml.MarkupExtensions;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    /// <summary>
    /// Each call returns a new ControlTheme instance. Its template factory ignores the templated
    /// menu and calls BuildMenuPanel with that instance's name scope, so every applied menu gets
    /// its own panel tree.
    /// </summary>
    private static ControlTheme BuildContextMenuTheme()
    {
        // The window-manager shadow hint is set to false, so the shadow visible around the menu is
        // the Elevation3 box shadow on the panel's outer Border. Overlay placement draws
        // scrollbars over the items rather than reserving space for them.
        return new ControlTheme
        {
            TargetType = typeof(ContextMenu),
            Setters =
            {
                new Setter
                {
                    // Border thickness 2 and corner radius 16 pair with the inner clipping
                    // Border's fixed radius of 14 in BuildMenuPanel: 16 minus 2 gives 14, so the
                    // clip follows the inner edge of the outline. Changing either setter without
                    // changing that constant leaves the corners mismatched. The padding is bound
                    // to the ItemsPresenter's margin, which gives 8 pixels above and below the
                    // items inside the scroll area.
                    Property = TemplatedControl.BackgroundProperty,
                    Value = new DynamicResourceExtension("BrushGreyscale700")
                },
                new Setter
                {
                    Property = TemplatedControl.BorderBrushProperty,
                    Value = new DynamicResourceExtension("BrushGreyscale600")
                },
                new Setter
                {
                    Property = TemplatedControl.BorderThicknessProperty,
                    Value = new Thickness(2)
                },
                new Setter
                {
                    Property = TemplatedControl.CornerRadiusProperty,
                    Value = new CornerRadius(16)
                },
                new Setter
                {
                    Property = TemplatedControl.PaddingProperty,
                    Value = new Thickness(0, 8, 0, 8)
                },
                new Setter
                {
                    Property = Layoutable.MarginProperty,
                    Value = new Thickness(12, 4, 12, 12)
                },
                new Setter
                {
                    Property = InputElement.CursorProperty,
                    Value = new Cursor(StandardCursorType.Arrow)
                },
                new Setter
                {
                    Property = InputElement.FocusableProperty,
                    Value = true
                },
                new Setter
                {
                    Property = ContextMenu.WindowManagerAddShadowHintProperty,
                    Value = false
                },
                new Setter
                {
                    Property = ScrollBarOptions.PlacementProperty,
                    Value = ScrollBarPlacement.Overlay
                },
                new Setter
                {
                    Property = TemplatedControl.TemplateProperty,
                    Value = new FuncControlTemplate<ContextMenu>((_, scope) => BuildMenuPanel(scope))
                }
            }
        };
    }

    /// <summary>The context menu's panel; the menu flyout's presenter takes the same one.</summary>
    private static Control BuildMenuPanel(INameScope scope) => new Border
                    {
                        Name = "PART_LayoutRoot",
                        [!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty),
                        [!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty),
                        [!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty),
                        [!Border.BoxShadowProperty] = new DynamicResourceExtension("Elevation3"),
                        [!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty),
                        
                        Child = new Border
                        {
                            ClipToBounds = true,
                            CornerRadius = new CornerRadius(14),
                            Child = new ScrollViewer
                            {
                               [!ScrollViewer.HorizontalScrollBarVisibilityProperty] = new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty),
                               [!ScrollViewer.VerticalScrollBarVisibilityProperty] = new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty),
                                
                               Content = new ItemsPresenter
                               {
                                   Name = "PART_ItemsPresenter",
                                   [!Layoutable.MarginProperty] = new TemplateBinding(TemplatedControl.PaddingProperty),
                                   [Grid.IsSharedSizeScopeProperty] = true,
                                   [!ItemsPresenter.ItemsPanelProperty] = new TemplateBinding(ItemsControl.ItemsPanelProperty),
                                   [KeyboardNavigation.TabNavigationProperty] = KeyboardNavigationMode.Continue
                               }.RegisterInNameScope(scope)
                            }
                        },
                        
                    }.RegisterInNameScope(scope);
}
