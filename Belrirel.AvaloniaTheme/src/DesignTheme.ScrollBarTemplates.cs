/*
 * Builds the ScrollBar control template in code: a Border holding a three-cell Grid, with hidden
 * line buttons at the two ends and a Track in the middle. The Track carries the page buttons and
 * the thumb, and its range, value and orientation are template-bound to the owning ScrollBar.
 * Buttons are registered by PART_ name in the template's name scope so the templated control can
 * find them. Their themes are looked up through the owner's resources when the template is built.
 */
namespace Belrirel.AvaloniaTheme;

using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Styling;

public partial class DesignTheme : Avalonia.Styling.Styles
{
    /// <summary>
    /// Resource keys of ControlTheme entries; the page-button key is applied to the line buttons as
    /// well as the page buttons.
    /// </summary>
    private const string PageButtonThemeKey = "BelrirelScrollBarPageButton";
    private const string ThumbThemeKey = "BelrirelScrollBarThumb";

    private static Control BuildVerticalScrollBarTemplate(TemplatedControl owner, INameScope scope)
        => BuildScrollBarTemplate(owner, scope, true);

    private static Control BuildHorizontalScrollBarTemplate(TemplatedControl owner, INameScope scope)
        => BuildScrollBarTemplate(owner, scope, false);

    /// <summary>
    /// Both orientations share one layout: only the axis of the Auto,*,Auto grid and the attached
    /// cell property differ.
    /// </summary>
    private static Control BuildScrollBarTemplate(TemplatedControl owner, INameScope scope, bool isVertical)
    {
        // Vertical uses Grid.Row, horizontal uses Grid.Column, so cells 0, 1 and 2 always place
        // the line buttons at the ends and the track between them.
        AttachedProperty<int> cellProperty = isVertical ? Grid.RowProperty : Grid.ColumnProperty;

        var border = new Border();
        border[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);

        var grid = new Grid();
        border.Child = grid;
        if (isVertical)
            grid.RowDefinitions = new RowDefinitions("Auto,*,Auto");
        else
            grid.ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto");

        var lineUpButton = new RepeatButton();
        grid.Children.Add(lineUpButton);
        RegisterPart(scope, lineUpButton, "PART_LineUpButton");
        lineUpButton.SetValue(cellProperty, 0, BindingPriority.Template);
        // The line buttons are still created and registered so the named parts exist, but they
        // take no space while invisible.
        lineUpButton.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
        ApplyTheme(owner, lineUpButton, PageButtonThemeKey);

        var track = new Track();
        grid.Children.Add(track);
        track.SetValue(cellProperty, 1, BindingPriority.Template);
        track[!Track.DeferThumbDragProperty] = new TemplateBinding(ScrollViewer.IsDeferredScrollingEnabledProperty);
        if (isVertical)
            track.SetValue(Track.IsDirectionReversedProperty, true, BindingPriority.Template);
        track[!Track.MaximumProperty] = new TemplateBinding(RangeBase.MaximumProperty);
        track[!Track.MinimumProperty] = new TemplateBinding(RangeBase.MinimumProperty);
        track[!Track.OrientationProperty] = new TemplateBinding(ScrollBar.OrientationProperty);
        track[!Track.ViewportSizeProperty] = new TemplateBinding(ScrollBar.ViewportSizeProperty);
        // TwoWay lets thumb drags and page clicks that change Track.Value write back to the
        // ScrollBar's Value.
        track[!Track.ValueProperty] = new TemplateBinding(RangeBase.ValueProperty) { Mode = BindingMode.TwoWay };

        var pageUpButton = new RepeatButton();
        // The decrease button fills the track between the Minimum end and the thumb, and the
        // increase button the other side.
        track.SetValue(Track.DecreaseButtonProperty, pageUpButton, BindingPriority.Template);
        RegisterPart(scope, pageUpButton, "PART_PageUpButton");
        pageUpButton.SetValue(AutomationProperties.NameProperty, isVertical ? "Page up" : "Page left", BindingPriority.Template);
        ApplyTheme(owner, pageUpButton, PageButtonThemeKey);

        var pageDownButton = new RepeatButton();
        track.SetValue(Track.IncreaseButtonProperty, pageDownButton, BindingPriority.Template);
        RegisterPart(scope, pageDownButton, "PART_PageDownButton");
        pageDownButton.SetValue(AutomationProperties.NameProperty, isVertical ? "Page down" : "Page right", BindingPriority.Template);
        ApplyTheme(owner, pageDownButton, PageButtonThemeKey);

        var thumb = new Thumb();
        track.Thumb = thumb;
        thumb.SetValue(AutomationProperties.NameProperty, "Position", BindingPriority.Template);
        ApplyTheme(owner, thumb, ThumbThemeKey);

        var lineDownButton = new RepeatButton();
        grid.Children.Add(lineDownButton);
        RegisterPart(scope, lineDownButton, "PART_LineDownButton");
        lineDownButton.SetValue(cellProperty, 2, BindingPriority.Template);
        lineDownButton.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
        ApplyTheme(owner, lineDownButton, PageButtonThemeKey);

        return border;
    }

    private static void RegisterPart(INameScope scope, StyledElement element, string name)
    {
        element.Name = name;
        scope.Register(name, element);
    }

    private static void ApplyTheme(TemplatedControl owner, StyledElement element, string key)
    {
        // If the key is not found or the resource is not a ControlTheme, the cast yields null and
        // a null theme is set.
        element.SetValue(StyledElement.ThemeProperty, owner.FindResource(key) as ControlTheme, BindingPriority.Template);
    }
}
