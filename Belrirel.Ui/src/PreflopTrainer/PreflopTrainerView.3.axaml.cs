/*
 * Builds in code the item templates and items-panel templates for the preflop trainer's selection
 * lists, as bordered tiles whose look follows the parent ListBoxItem's hover and selected
 * pseudo-classes. Hand-count tiles show the option text and an infinity icon that shows or hides
 * by binding, while plain options show centred text. Each brush is looked up by resource key when
 * the item is built: first from this view, then from the application, and null if neither has it.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Svg.Skia;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.PreflopTrainer;

public partial class PreflopTrainerView : UserControl
{
    /// <summary>
    /// Passed to the Svg constructor as its base URI, though the icon path set later is already a
    /// full avares URI.
    /// </summary>
    private static readonly Uri PreflopTrainerViewUri = new("avares://Belrirel.Ui/Features/PreflopTrainer/PreflopTrainerView.axaml");

    /// <summary>
    /// Both lambda arguments are ignored, so every item gets a fresh tile whose content comes only
    /// from bindings against the item's DataContext.
    /// </summary>
    private IDataTemplate CreateHandCountItemTemplate()
    {
        return new FuncDataTemplate<HandCountSelectionOption>((_, _) => CreateHandCountItem());
    }

    private Control CreateHandCountItem()
    {
        var border = new Border
        {
            Height = 64,
            MinWidth = 0,
            Margin = new Thickness(6, 0, 6, 0),
            Padding = new Thickness(20, 12, 20, 12),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            BorderThickness = new Thickness(2, 2, 2, 2),
            CornerRadius = new CornerRadius(12, 12, 12, 12)
        };

        // The styles after this base one match the same Border through its ListBoxItem ancestor.
        // The selected-and-hovered style comes last so it wins over the plain hover style and
        // keeps a selected tile's background dark with a purple border.
        border.Styles.Add(new Style(x => x.OfType<Border>())
        {
            Setters =
            {
                CreateResourceSetter(Border.BackgroundProperty, "BrushGreyscale700"),
                CreateResourceSetter(Border.BorderBrushProperty, "BrushGreyscale600")
            }
        });
        border.Styles.Add(new Style(x => x.OfType<ListBoxItem>().Class(":pointerover").Descendant().OfType<Border>())
        {
            Setters =
            {
                CreateResourceSetter(Border.BackgroundProperty, "BrushGreyscale600"),
                CreateResourceSetter(Border.BorderBrushProperty, "BrushGreyscale600")
            }
        });
        border.Styles.Add(new Style(x => x.OfType<ListBoxItem>().Class(":selected").Descendant().OfType<Border>())
        {
            Setters =
            {
                CreateResourceSetter(Border.BorderBrushProperty, "BrushPurple500")
            }
        });
        border.Styles.Add(new Style(x => x.OfType<ListBoxItem>().Class(":selected").Class(":pointerover").Descendant().OfType<Border>())
        {
            Setters =
            {
                CreateResourceSetter(Border.BackgroundProperty, "BrushGreyscale700"),
                CreateResourceSetter(Border.BorderBrushProperty, "BrushPurple500")
            }
        });

        var panel = new StackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Orientation = Orientation.Horizontal,
            Spacing = 16
        };
        border.Child = panel;

        var text = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center
        };
        text.Classes.Add("h5");
        // The binding is by property name, resolved against whatever option object is the
        // DataContext.
        text.Bind(TextBlock.TextProperty, new Binding(nameof(SelectionOption.Text)));
        panel.Children.Add(text);

        var icon = new Svg(PreflopTrainerViewUri)
        {
            Width = 24,
            Height = 24,
            VerticalAlignment = VerticalAlignment.Center
        };
        // The icon is hidden unless the option's IsIconVisible is true.
        icon.Bind(Visual.IsVisibleProperty, new Binding(nameof(HandCountSelectionOption.IsIconVisible)));
        icon.Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/infinity-line-duotone.svg";
        panel.Children.Add(icon);

        return border;
    }

    /// <summary>
    /// With Rows fixed at 1, UniformGrid puts every item in a single row; four options give four
    /// equal-width columns. Setting the value at Template priority lets local values or styles
    /// override it.
    /// </summary>
    private static ITemplate<Panel?> CreateSingleRowItemsPanel()
    {
        return new FuncTemplate<Panel?>(() =>
        {
            var grid = new UniformGrid();
            grid.SetValue(UniformGrid.RowsProperty, 1, BindingPriority.Template);
            return grid;
        });
    }

    private Control CreateSelectionOptionItem()
    {
        var border = new Border
        {
            MinHeight = 48,
            Padding = new Thickness(16, 10, 16, 10),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            CornerRadius = new CornerRadius(8, 8, 8, 8)
        };

        // The colour's alpha byte is zero, so unselected items are transparent until the selected
        // style below sets the purple brush.
        border.Styles.Add(new Style(x => x.OfType<Border>())
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu))
            }
        });
        border.Styles.Add(new Style(x => x.OfType<ListBoxItem>().Class(":selected").Descendant().OfType<Border>())
        {
            Setters =
            {
                CreateResourceSetter(Border.BackgroundProperty, "BrushPurple500")
            }
        });

        var text = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 16,
            FontWeight = FontWeight.SemiBold
        };
        text.Bind(TextBlock.TextProperty, new Binding(nameof(ISelectionOption.Text)));
        border.Child = text;

        return border;
    }

    private static ITemplate<Panel?> CreateSpacedItemsPanel()
    {
        return new FuncTemplate<Panel?>(() =>
        {
            var panel = new StackPanel();
            // Stacks the items vertically 16 pixels apart, again at Template priority so it can be
            // overridden.
            panel.SetValue(StackPanel.SpacingProperty, 16d, BindingPriority.Template);
            return panel;
        });
    }

    /// <summary>
    /// The setter stores the brush found now rather than a live resource reference, so later
    /// resource changes do not reach tiles already built.
    /// </summary>
    private Setter CreateResourceSetter(AvaloniaProperty property, string resourceKey)
    {
        return new Setter(property, FindStaticResource(resourceKey));
    }

    private object? FindStaticResource(string resourceKey)
    {
        // The view's own lookup is tried first. The application fallback covers keys the view
        // cannot reach, and an unknown key gives a null setter value.
        if (this.TryFindResource(resourceKey, out var value))
            return value;
        return Application.Current is { } application && application.TryFindResource(resourceKey, out value) ? value : null;
    }
}
