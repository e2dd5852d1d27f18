using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.AvaloniaTheme.Responsive;
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Ui.Features.PreflopTrainer;

public partial class PreflopTrainerView : UserControl
{
    /// <summary>
    /// Builds the radio card for one table-format bundle, with its item pills below the title.
    /// </summary>
    private Control BuildTableFormatCard()
    {
        var card = new SelectionRadioCard
        {
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            GroupName = "PreflopTableFormat",
        };
        card.Bind(SelectionRadioCard.TitleProperty, new Binding("Title"));
        card.Classes.Add("m");
        card.Bind(SelectionRadioCard.DescriptionProperty, new Binding("Description"));
        // Two-way binding to the hosting ListBoxItem keeps the card's checked state and the list
        // selection in step. The card must therefore sit inside a ListBox item.
        card.Bind(SelectionRadioCard.IsCheckedProperty, new Binding("IsSelected")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ListBoxItem) },
            Mode = BindingMode.TwoWay,
        });

        // The zero-alpha brush draws nothing but still lets the area receive pointer input.
        var container = new Border
        {
            Height = 48d,
            Padding = new Thickness(4d),
            HorizontalAlignment = HorizontalAlignment.Right,
            Background = new ImmutableSolidColorBrush(0x00FFFFFFu),
            CornerRadius = new CornerRadius(12d),
        };
        container.Classes.Add("bundle-container");
        // The pill row shows only when the bundle has two or more items, so a single-item bundle
        // offers no choice.
        container.Bind(IsVisibleProperty, new Binding("Items.Count")
        {
            Converter = BelrirelConverters.CountGreaterThan,
            ConverterParameter = "1",
        });
        ResponsiveSizing.SetBindClasses(container, ResponsiveSizeClassSetters.All);

        var itemList = new ListBox
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            Background = new ImmutableSolidColorBrush(0x00FFFFFFu),
            SelectionMode = SelectionMode.Single,
            ItemsPanel = new FuncTemplate<Panel>(BuildBundleItemPanel),
            ItemTemplate = new FuncDataTemplate<PreflopTrainerBundleItem>((_, _) => BuildBundleItemPill()),
        };
        itemList.Classes.Add("bundle-item-list");
        itemList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Items"));
        // The source is the view because the card's DataContext is the bundle. Every card's item
        // list binds the same view-model property.
        itemList.Bind(ListBox.SelectedItemProperty, new Binding("DataContext.SelectedBundleItem") { Source = this });

        container.Child = itemList;
        card.Content = container;
        return card;
    }

    /// <summary>
    /// Lays the bundle item pills out in a horizontal row.
    /// </summary>
    private static Panel BuildBundleItemPanel()
    {
        return new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4d,
        };
    }

    /// <summary>
    /// Builds the pill button that selects one bundle item.
    /// </summary>
    private Control BuildBundleItemPill()
    {
        var pill = new Button();
        pill.Classes.Add("bundle-item-pill");
        // The path-less parameter binding below passes the pill's own bundle item to the command.
        pill.Bind(Button.CommandProperty, new Binding("DataContext.SelectBundleItemCommand") { Source = this });
        pill.Bind(Button.CommandParameterProperty, new Binding());

        var label = new TextBlock
        {
            FontSize = 14d,
            FontWeight = FontWeight.Medium,
        };
        label.Bind(TextBlock.TextProperty, new Binding("Label"));

        pill.Content = label;
        return pill;
    }

    /// <summary>
    /// Four equal columns over two auto-sized rows.
    /// </summary>
    private static Panel BuildFourColumnGrid()
    {
        return new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,*,*,*"),
            RowDefinitions = new RowDefinitions("Auto,Auto"),
            RowSpacing = 16d,
        };
    }

    /// <summary>
    /// Four equal columns followed by a wider last column.
    /// </summary>
    private static Panel BuildFiveColumnGrid()
    {
        return new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,*,*,*,1.5*"),
        };
    }
}

/// <summary>
/// A selector option for the number of hands in a session.
/// </summary>
public sealed class HandCountSelectionOption(HandCountOption value, string displayText) : SelectionOption<HandCountOption>(value, displayText)
{
    /// <summary>
    /// True when this option is the endless hand count.
    /// </summary>
    public bool IsEndless => Value == HandCountOption.Endless;
}
