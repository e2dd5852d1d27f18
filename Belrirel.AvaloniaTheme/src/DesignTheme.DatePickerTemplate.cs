/*
 * Builds in code the visual tree of the date picker's control template. It creates a stretched
 * button that shows the picker's display text and a chevron, and a light-dismiss popup with a
 * month header, weekday initials and a day grid. Elements the picker looks up are registered in
 * the supplied name scope. Values go in through SetTemplateValue and BindResource at Template
 * priority, so local values still override them. Template bindings tie the text, open state, month
 * navigation and day items to the picker's own properties.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Path = Avalonia.Controls.Shapes.Path;
using Shape = Avalonia.Controls.Shapes.Shape;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    /// <summary>
    /// Returns the root Grid. Each call registers the same fixed names, so each template instance
    /// needs its own scope.
    /// </summary>
    private Control BuildDatePickerTemplate(BelrirelDatePicker picker, INameScope scope)
    {
        // The grid has no rows or columns, so the button and the popup share one cell. The popup
        // shows its child outside this layout.
        var root = new Grid();

        // Field that opens the calendar
        var button = new Button { Name = "PART_Button" };
        // The PART_ prefix marks parts the picker code fetches from the scope by name.
        scope.Register("PART_Button", button);
        root.Children.Add(button);
        SetTemplateValue(button, Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
        // The theme is looked up once as a static resource. The "as" cast leaves the theme null if
        // the resource is not a ControlTheme.
        SetTemplateValue(button, StyledElement.ThemeProperty, FindStaticResource("DatePickerFieldButton") as ControlTheme);

        // This border is both the visible frame of the field and the popup's placement target.
        var fieldBorder = new Border { Name = "FieldBorder" };
        scope.Register("FieldBorder", fieldBorder);
        button.Content = fieldBorder;
        // With 10 px vertical padding on each side and a 2 px border on each side, the 40 px
        // minimum leaves 40 - 20 - 4 = 16 px for the text row.
        SetTemplateValue(fieldBorder, Layoutable.MinHeightProperty, 40d);
        SetTemplateValue(fieldBorder, Decorator.PaddingProperty, new Thickness(16, 10, 16, 10));
        // Unlike FindStaticResource, these brushes are bound, so they follow later changes to the
        // resource.
        BindResource(fieldBorder, Border.BackgroundProperty, "BrushGreyscale800");
        BindResource(fieldBorder, Border.BorderBrushProperty, "BrushGreyscale700");
        SetTemplateValue(fieldBorder, Border.BorderThicknessProperty, new Thickness(2));
        SetTemplateValue(fieldBorder, Border.CornerRadiusProperty, new CornerRadius(12));

        var fieldGrid = new Grid();
        fieldBorder.Child = fieldGrid;
        // The star column takes whatever the auto-sized chevron column leaves. Longer text is
        // trimmed with an ellipsis.
        fieldGrid.ColumnDefinitions = new ColumnDefinitions
        {
            new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
            new ColumnDefinition(new GridLength(0, GridUnitType.Auto))
        };

        var fieldText = new TextBlock { Name = "FieldText" };
        scope.Register("FieldText", fieldText);
        fieldGrid.Children.Add(fieldText);
        SetTemplateValue(fieldText, Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center);
        BindResource(fieldText, TextBlock.ForegroundProperty, "BrushGreyscale050");
        SetTemplateValue(fieldText, TextBlock.FontFamilyProperty, GlobalFonts.Montserrat);
        SetTemplateValue(fieldText, TextBlock.FontSizeProperty, 14d);
        SetTemplateValue(fieldText, TextBlock.FontWeightProperty, FontWeight.Medium);
        // A one-way template binding from the picker's DisplayText.
        fieldText[!TextBlock.TextProperty] = new TemplateBinding(BelrirelDatePicker.DisplayTextProperty);
        SetTemplateValue(fieldText, TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);

        var chevron = new Path { Name = "ChevronGlyph" };
        scope.Register("ChevronGlyph", chevron);
        fieldGrid.Children.Add(chevron);
        SetTemplateValue(chevron, Grid.ColumnProperty, 1);
        SetTemplateValue(chevron, Layoutable.WidthProperty, 12d);
        SetTemplateValue(chevron, Layoutable.HeightProperty, 7d);
        SetTemplateValue(chevron, Layoutable.MarginProperty, new Thickness(12, 0, 0, 0));
        SetTemplateValue(chevron, Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center);
        SetTemplateValue(chevron, Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center);
        SetTemplateValue(chevron, Path.DataProperty, FindStaticResource("BelrirelDatePickerChevron") as Geometry);
        // Without this, clicks on the chevron would land on the Path instead of reaching the
        // button beneath it.
        SetTemplateValue(chevron, InputElement.IsHitTestVisibleProperty, false);
        // Centering the origin makes any render transform on the chevron pivot around its middle
        // rather than its top-left corner.
        SetTemplateValue(chevron, Visual.RenderTransformOriginProperty, new RelativePoint(0.5, 0.5, RelativeUnit.Relative));
        // Uniform stretch scales the geometry into the 12 by 7 box and keeps its aspect ratio.
        SetTemplateValue(chevron, Shape.StretchProperty, Stretch.Uniform);
        BindResource(chevron, Shape.StrokeProperty, "BrushGreyscale400");
        SetTemplateValue(chevron, Shape.StrokeJoinProperty, PenLineJoin.Round);
        SetTemplateValue(chevron, Shape.StrokeLineCapProperty, PenLineCap.Round);
        SetTemplateValue(chevron, Shape.StrokeThicknessProperty, 1.5);

        // Drop-down calendar
        var popup = new Popup { Name = "PART_Popup" };
        scope.Register("PART_Popup", popup);
        root.Children.Add(popup);
        SetTemplateValue(popup, Popup.HorizontalOffsetProperty, 0d);
        SetTemplateValue(popup, Popup.InheritsTransformProperty, true);
        SetTemplateValue(popup, Popup.IsLightDismissEnabledProperty, true);
        // TwoWay lets a light-dismiss close write false back into the picker's IsOpen property, as
        // well as the picker opening the popup.
        popup[!Popup.IsOpenProperty] = new TemplateBinding(BelrirelDatePicker.IsOpenProperty) { Mode = BindingMode.TwoWay };
        // The popup opens under the field border with its left edge aligned to the border's, 4 px
        // below it.
        SetTemplateValue(popup, Popup.PlacementProperty, PlacementMode.BottomEdgeAlignedLeft);
        SetTemplateValue<Control?>(popup, Popup.PlacementTargetProperty, fieldBorder);
        SetTemplateValue(popup, Popup.VerticalOffsetProperty, 4d);
        // The platform shadow is turned off. The card draws its own Elevation3 box shadow instead.
        SetTemplateValue(popup, Popup.WindowManagerAddShadowHintProperty, false);

        var card = new Border();
        popup.Child = card;
        // At a fixed 312 px, minus 12 px of padding and 2 px of border on each side, the content
        // is 312 - 24 - 4 = 284 px wide. The seven weekday columns then get about 40.6 px each.
        SetTemplateValue(card, Layoutable.WidthProperty, 312d);
        SetTemplateValue(card, Decorator.PaddingProperty, new Thickness(12));
        BindResource(card, Border.BackgroundProperty, "BrushGreyscale700");
        BindResource(card, Border.BorderBrushProperty, "BrushGreyscale600");
        SetTemplateValue(card, Border.BorderThicknessProperty, new Thickness(2));
        BindResource(card, Border.BoxShadowProperty, "Elevation3");
        SetTemplateValue(card, Border.CornerRadiusProperty, new CornerRadius(16));
        SetTemplateValue<Cursor?>(card, InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow));

        var stack = new StackPanel();
        card.Child = stack;
        SetTemplateValue(stack, StackPanel.SpacingProperty, 8d);

        // Month header
        var header = new DockPanel();
        stack.Children.Add(header);

        // The path data draws a left-pointing chevron, and the next-month glyph mirrors it.
        var previousMonth = BuildMonthButton(scope, "PART_PreviousMonth", Dock.Left,
            BelrirelDatePicker.CanGoPreviousMonthProperty, "M8,2 L2,8 L8,14");
        header.Children.Add(previousMonth);

        var nextMonth = BuildMonthButton(scope, "PART_NextMonth", Dock.Right,
            BelrirelDatePicker.CanGoNextMonthProperty, "M2,2 L8,8 L2,14");
        header.Children.Add(nextMonth);

        var monthText = new TextBlock();
        header.Children.Add(monthText);
        SetTemplateValue(monthText, Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center);
        SetTemplateValue(monthText, Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center);
        BindResource(monthText, TextBlock.ForegroundProperty, "BrushGreyscale050");
        SetTemplateValue(monthText, TextBlock.FontFamilyProperty, GlobalFonts.Montserrat);
        SetTemplateValue(monthText, TextBlock.FontSizeProperty, 15d);
        SetTemplateValue(monthText, TextBlock.FontWeightProperty, FontWeight.SemiBold);
        monthText[!TextBlock.TextProperty] = new TemplateBinding(BelrirelDatePicker.MonthTextProperty);

        // Weekday initials
        var weekdays = new UniformGrid();
        stack.Children.Add(weekdays);
        SetTemplateValue(weekdays, UniformGrid.ColumnsProperty, 7);

        // The style is attached to the weekdays grid only, so it styles just the initials inside
        // it. DynamicResourceExtension keeps their brush tied to the resource.
        var weekdayStyle = new Style(x => x.OfType<TextBlock>());
        weekdayStyle.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
        weekdayStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale400")));
        weekdayStyle.Setters.Add(new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat));
        weekdayStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, 11d));
        weekdayStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold));
        weekdays.Styles.Add(weekdayStyle);

        // The initials start on Sunday. Repeated letters are fine, because each one gets its own
        // TextBlock.
        foreach (var initial in new[] { "S", "M", "T", "W", "T", "F", "S" })
        {
            var weekday = new TextBlock();
            weekdays.Children.Add(weekday);
            SetTemplateValue<string?>(weekday, TextBlock.TextProperty, initial);
        }

        // Day grid
        var dayGrid = new ItemsControl { Name = "PART_DayGrid" };
        scope.Register("PART_DayGrid", dayGrid);
        stack.Children.Add(dayGrid);
        // Each item in Days is rendered through this data template.
        SetTemplateValue(dayGrid, ItemsControl.ItemTemplateProperty, FindStaticResource("DatePickerDayTemplate") as IDataTemplate);
        dayGrid[!ItemsControl.ItemsSourceProperty] = new TemplateBinding(BelrirelDatePicker.DaysProperty);
        // The FuncTemplate calls BuildDayGridItemsPanel each time the ItemsControl needs a panel
        // instance.
        SetTemplateValue<ITemplate<Panel?>>(dayGrid, ItemsControl.ItemsPanelProperty, new FuncTemplate<Panel?>(BuildDayGridItemsPanel));

        return root;
    }

    /// <summary>
    /// Builds a 32 px square navigation button registered under the given name. Its IsEnabled
    /// follows the picker property passed in, so navigation turns off when the picker reports it
    /// cannot move further.
    /// </summary>
    private Button BuildMonthButton(INameScope scope, string name, Dock dock, AvaloniaProperty canNavigateProperty, string glyph)
    {
        var button = new Button { Name = name };
        scope.Register(name, button);
        SetTemplateValue(button, Layoutable.WidthProperty, 32d);
        SetTemplateValue(button, Layoutable.HeightProperty, 32d);
        // Zero padding leaves the full 32 px for the 7 by 12 arrow.
        SetTemplateValue(button, TemplatedControl.PaddingProperty, new Thickness(0));
        SetTemplateValue(button, DockPanel.DockProperty, dock);
        // A TemplateBinding reads from the templated parent, so the property passed in must belong
        // to the picker.
        button[!InputElement.IsEnabledProperty] = new TemplateBinding(canNavigateProperty);
        SetTemplateValue(button, StyledElement.ThemeProperty, FindStaticResource("DatePickerDayButton") as ControlTheme);

        var arrow = new Path();
        button.Content = arrow;
        SetTemplateValue(arrow, Layoutable.WidthProperty, 7d);
        SetTemplateValue(arrow, Layoutable.HeightProperty, 12d);
        // A new geometry is parsed from the path string on each call, and malformed path data
        // makes Parse throw.
        SetTemplateValue<Geometry?>(arrow, Path.DataProperty, Geometry.Parse(glyph));
        SetTemplateValue(arrow, Shape.StretchProperty, Stretch.Uniform);
        BindResource(arrow, Shape.StrokeProperty, "BrushGreyscale050");
        SetTemplateValue(arrow, Shape.StrokeJoinProperty, PenLineJoin.Round);
        SetTemplateValue(arrow, Shape.StrokeLineCapProperty, PenLineCap.Round);
        SetTemplateValue(arrow, Shape.StrokeThicknessProperty, 1.5);

        return button;
    }

    private static void SetTemplateValue<T>(AvaloniaObject target, StyledProperty<T> property, T value)
    {
        // Template priority ranks below local values, so a value set directly on an element still
        // wins over these.
        target.SetValue(property, value, BindingPriority.Template);
    }

    private static void BindResource(Control target, AvaloniaProperty property, string key)
    {
        // The resource observable supplies the current value for the key and pushes updates when
        // the resource changes or the element moves to a different resource scope.
        target.Bind(property, target.GetResourceObservable(key), BindingPriority.Template);
    }
}
