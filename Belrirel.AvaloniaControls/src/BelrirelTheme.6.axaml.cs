/*
 * Builds the item picker's control template in code and supplies the theme's fonts and colour
 * brushes. The template is a border around a three-row grid holding a header presenter, a scroll
 * viewer with the items presenter inside it, and an accept button. Each named part is registered
 * in the given name scope so the picker can look it up by name. Each brush is built from a colour
 * key, which is looked up first in these styles and then in the application's resources.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

#nullable disable
namespace Belrirel.AvaloniaControls;

public partial class BelrirelTheme : Styles
{
  /// <summary>
  /// The picker is used only to find the accept button's theme resource, and every named part is
  /// registered in the scope passed in.
  /// </summary>
  private static Control BuildItemPickerTemplate(ItemPicker picker, INameScope scope)
  {
    Border border = new Border();
    border.Name = "border";
    scope.Register("border", border);
    // Template bindings forward clipping and corner radius from the picker, so setting them on the
    // picker reshapes the outer border.
    border[!Visual.ClipToBoundsProperty] = new TemplateBinding(Visual.ClipToBoundsProperty);
    border[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

    Grid grid = new Grid();
    border.Child = grid;
    // The header and button rows size to their content, and the scroll area takes whatever height
    // is left.
    grid.RowDefinitions = new RowDefinitions("Auto,*,Auto");

    ContentPresenter headerPresenter = new ContentPresenter();
    grid.Children.Add(headerPresenter);
    headerPresenter.Name = "PART_HeaderPresenter";
    scope.Register("PART_HeaderPresenter", headerPresenter);
    // Values set at Template priority give way to local values and style triggers but win over
    // ordinary style setters.
    headerPresenter.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
    // The header gets 8 on the left, top and right and none at the bottom, because the scroll
    // viewer's 8 top margin already separates the two.
    headerPresenter.SetValue(ContentPresenter.PaddingProperty, new Thickness(8.0, 8.0, 8.0, 0.0), BindingPriority.Template);
    headerPresenter.SetValue(ContentPresenter.HorizontalContentAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
    headerPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ItemPicker.HeaderContentProperty);

    ScrollViewer scrollViewer = new ScrollViewer();
    grid.Children.Add(scrollViewer);
    scrollViewer.Name = "PART_ScrollViewer";
    scope.Register("PART_ScrollViewer", scrollViewer);
    scrollViewer.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
    scrollViewer.SetValue(Layoutable.MarginProperty, new Thickness(0.0, 8.0, 0.0, 8.0), BindingPriority.Template);
    // These bindings pass scroll settings set on the picker through to the inner scroll viewer.
    // Without them, those settings on the picker would have no effect.
    scrollViewer[!ScrollViewer.AllowAutoHideProperty] = new TemplateBinding(ScrollViewer.AllowAutoHideProperty);
    scrollViewer[!ScrollViewer.BringIntoViewOnFocusChangeProperty] = new TemplateBinding(ScrollViewer.BringIntoViewOnFocusChangeProperty);
    scrollViewer[!ScrollViewer.HorizontalScrollBarVisibilityProperty] = new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty);
    scrollViewer[!ScrollViewer.HorizontalSnapPointsTypeProperty] = new TemplateBinding(ScrollViewer.HorizontalSnapPointsTypeProperty);
    scrollViewer[!ScrollViewer.IsDeferredScrollingEnabledProperty] = new TemplateBinding(ScrollViewer.IsDeferredScrollingEnabledProperty);
    scrollViewer[!ScrollViewer.IsScrollChainingEnabledProperty] = new TemplateBinding(ScrollViewer.IsScrollChainingEnabledProperty);
    scrollViewer[!ScrollViewer.IsScrollInertiaEnabledProperty] = new TemplateBinding(ScrollViewer.IsScrollInertiaEnabledProperty);
    scrollViewer[!ScrollViewer.VerticalScrollBarVisibilityProperty] = new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty);
    scrollViewer[!ScrollViewer.VerticalSnapPointsTypeProperty] = new TemplateBinding(ScrollViewer.VerticalSnapPointsTypeProperty);

    ItemsPresenter itemsPresenter = new ItemsPresenter();
    scrollViewer.Content = itemsPresenter;
    itemsPresenter.Name = "PART_ItemsPresenter";
    scope.Register("PART_ItemsPresenter", itemsPresenter);
    // The picker's Padding becomes the items presenter's margin, so the padding scrolls with the
    // items rather than framing the viewport.
    itemsPresenter[!Layoutable.MarginProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
    itemsPresenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
    // A custom ItemsPanel set on the picker reaches the presenter through this binding.
    itemsPresenter[!ItemsPresenter.ItemsPanelProperty] = new TemplateBinding(ItemsControl.ItemsPanelProperty);

    Button acceptButton = new Button();
    grid.Children.Add(acceptButton);
    acceptButton.Name = "PART_AcceptButton";
    scope.Register("PART_AcceptButton", acceptButton);
    acceptButton.SetValue(Grid.RowProperty, 2, BindingPriority.Template);
    // Zero margin, padding and corner radius let the button span the bottom row edge to edge,
    // inside the border's clip.
    acceptButton.SetValue(Layoutable.MarginProperty, new Thickness(0.0, 0.0, 0.0, 0.0), BindingPriority.Template);
    acceptButton.SetValue(TemplatedControl.PaddingProperty, new Thickness(0.0, 0.0, 0.0, 0.0), BindingPriority.Template);
    acceptButton.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
    acceptButton.SetValue(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
    acceptButton.Classes.Add("btn-success");
    acceptButton[!ContentControl.ContentProperty] = new TemplateBinding(ItemPicker.AcceptButtonContentProperty);
    acceptButton.SetValue(TemplatedControl.CornerRadiusProperty, new CornerRadius(0.0, 0.0, 0.0, 0.0), BindingPriority.Template);
    acceptButton.SetValue(TemplatedControl.FontWeightProperty, FontWeight.Bold, BindingPriority.Template);
    acceptButton.SetValue(TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush(Colors.White), BindingPriority.Template);
    // FindResource searches the picker's resource chain. If nothing there is a ControlTheme under
    // "ClearButton", the `as` cast yields null and the button's theme is set to null.
    acceptButton.SetValue(StyledElement.ThemeProperty, picker.FindResource("ClearButton") as ControlTheme, BindingPriority.Template);

    return border;
  }

  private static FontFamily CreateMontserratFont()
  {
    // The part after '#' names the font family to take from the embedded asset path.
    return new FontFamily("avares://Belrirel.AvaloniaControls/Assets/Fonts#Montserrat");
  }

  private static FontFamily CreateSpaceMonoFont()
  {
    return new FontFamily("avares://Belrirel.AvaloniaControls/Assets/Fonts/SpaceMono-Bold.ttf#Space Mono");
  }

  /// <summary>
  /// Each of these wrappers passes one fixed resource key to CreateBrush.
  /// </summary>
  private SolidColorBrush CreateForegroundBrush() => CreateBrush("ForegroundColor");

  private SolidColorBrush CreatePrimaryBrush() => CreateBrush("PrimaryColor");

  private SolidColorBrush CreateOnPrimaryBrush() => CreateBrush("OnPrimaryColor");

  private SolidColorBrush CreatePrimaryContainerBrush() => CreateBrush("PrimaryContainerColor");

  private SolidColorBrush CreateOnPrimaryContainerBrush() => CreateBrush("OnPrimaryContainerColor");

  private SolidColorBrush CreateSecondaryBrush() => CreateBrush("SecondaryColor");

  private SolidColorBrush CreateOnSecondaryBrush() => CreateBrush("OnSecondaryColor");

  private SolidColorBrush CreateSecondaryContainerBrush() => CreateBrush("SecondaryContainerColor");

  private SolidColorBrush CreateOnSecondaryContainerBrush() => CreateBrush("OnSecondaryContainerColor");

  private SolidColorBrush CreateTertiaryBrush() => CreateBrush("TertiaryColor");

  private SolidColorBrush CreateOnTertiaryBrush() => CreateBrush("OnTertiaryColor");

  private SolidColorBrush CreateTertiaryContainerBrush() => CreateBrush("TertiaryContainerColor");

  private SolidColorBrush CreateOnTertiaryContainerBrush() => CreateBrush("OnTertiaryContainerColor");

  private SolidColorBrush CreateErrorBrush() => CreateBrush("ErrorColor");

  /// <summary>
  /// Each call returns a new brush, so brushes made from the same key are separate objects.
  /// </summary>
  private SolidColorBrush CreateBrush(string colorKey)
  {
    SolidColorBrush brush = new SolidColorBrush();
    // A resource under this key that is not a Color, such as a brush, or a missing key leaves the
    // brush at its default colour.
    if (LookupResource(colorKey) is Color color)
      brush.Color = color;
    return brush;
  }

  private object LookupResource(string key)
  {
    // The search starts in these styles' own resources, with no theme variant given.
    if (TryGetResource(key, null, out object value))
      return value;
    // Falls back to the application's resources, and returns null when there is no current
    // application or the key is not found.
    return Application.Current?.FindResource(key);
  }
}
