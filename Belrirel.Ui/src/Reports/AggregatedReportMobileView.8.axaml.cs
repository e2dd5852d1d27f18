/*
 * Builds the mobile filter sheet in code as a three-row grid, with the header, the scrolling body
 * and the footer each made by its own method and placed by Grid.SetRow. Every control gets its
 * text, visibility, items and commands from bindings on paths under Report or Totals, resolved
 * against the inherited data context. The view itself holds no filter state. The repeated facet
 * sections come from ItemsSection, which looks up an item template by resource key and binds an
 * items source. BuildFilterSheet creates the name scope first and passes it down, so the preset
 * name field is registered in this sheet's scope.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Features.Reports;

public partial class AggregatedReportMobileView : UserControl
{
    // The mobile filter sheet. It has a header with the active-filter badge and a close button,
    // a scrolling list of facet sections, and a footer that clears every filter or finishes.
    private Control BuildFilterSheet()
    {
        // Header and footer take their natural height, and the body's star row takes the rest, so
        // only the facet sections scroll.
        var root = new Grid { RowDefinitions = new RowDefinitions("Auto,*,Auto") };
        // Controls created in code get no name scope of their own, so one is attached to the root
        // before any named child is registered in it.
        var nameScope = new NameScope();
        NameScope.SetNameScope(root, nameScope);

        // The order children are added in does not place them; each builder sets its own Grid row.
        root.Children.Add(BuildHeader());
        root.Children.Add(BuildBody(nameScope));
        root.Children.Add(BuildFooter());
        return root;
    }

    private Control BuildHeader()
    {
        var header = new Grid
        {
            Margin = new Thickness(16, 0, 8, 8),
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
        };
        Grid.SetRow(header, 0);

        var titleRow = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            Orientation = Orientation.Horizontal,
            Spacing = 8,
        };
        Grid.SetColumn(titleRow, 0);

        var title = new TextBlock { Text = "Filters" };
        title.Classes.Add("sheet-title");
        titleRow.Children.Add(title);

        var badgeText = new TextBlock();
        // The badge's text and its visibility are bound separately, so the count is hidden
        // whenever HasActiveFilters is false.
        badgeText.Bind(TextBlock.TextProperty, new Binding("Report.ActiveFilterCountText"));
        var badge = new Border { Child = badgeText };
        badge.Classes.Add("filter-badge");
        badge.Bind(Visual.IsVisibleProperty, new Binding("Report.HasActiveFilters"));
        titleRow.Children.Add(badge);
        header.Children.Add(titleRow);

        var close = new CloseButton { Margin = new Thickness(8) };
        Grid.SetColumn(close, 1);
        close.Classes.Add("xs");
        // The close button and the footer's Done button run the same CloseFiltersCommand.
        close.Bind(Button.CommandProperty, new Binding("Report.CloseFiltersCommand"));
        ToolTip.SetTip(close, "Close the filters");
        header.Children.Add(close);

        return header;
    }

    private Control BuildBody(INameScope nameScope)
    {
        var scroller = new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            VerticalScrollBarVisibility = OperatingSystem.IsAndroid() || OperatingSystem.IsIOS()
                ? ScrollBarVisibility.Hidden
                : ScrollBarVisibility.Auto,
        };
        Grid.SetRow(scroller, 1);
        ScrollBarOptions.SetPlacement(scroller, ScrollBarPlacement.Overlay);

        var sections = new StackPanel { Margin = new Thickness(16, 0, 16, 16), Spacing = 20 };
        scroller.Content = sections;

        // Totals is built inline rather than through ItemsSection, because it holds a single
        // strategy bar bound to Totals.StrategySegments, a path outside Report.
        var totals = Section("TOTAL");
        var strategyBar = new ReportStrategyBarControl();
        strategyBar.Bind(ReportStrategyBarControl.SegmentsProperty, new Binding("Totals.StrategySegments"));
        totals.Children.Add(strategyBar);
        sections.Children.Add(totals);

        sections.Children.Add(BuildPresetSection(nameScope));
        // The rank sections share RankChipTemplate and the board sections share
        // BoardFacetChipTemplate; each section differs only by its label and items path.
        sections.Children.Add(ItemsSection("HIGH CARD", "chip-group", "RankChipTemplate", "Report.HighCardRanks"));
        sections.Children.Add(ItemsSection("MID CARD", "chip-group", "RankChipTemplate", "Report.MidCardRanks"));
        sections.Children.Add(ItemsSection("LOW CARD", "chip-group", "RankChipTemplate", "Report.LowCardRanks"));
        sections.Children.Add(ItemsSection("PAIRING", "chip-group", "BoardFacetChipTemplate", "Report.PairingFacets"));
        sections.Children.Add(ItemsSection("TONE", "chip-group", "BoardFacetChipTemplate", "Report.ToneFacets"));
        sections.Children.Add(ItemsSection("CONNECTIVITY", "chip-group", "BoardFacetChipTemplate", "Report.ConnectivityFacets"));
        sections.Children.Add(BuildCategorySection());

        return scroller;
    }

    private StackPanel BuildPresetSection(INameScope nameScope)
    {
        // The preset list comes first, then two controls that swap places: the save button and the
        // naming panel.
        var section = ItemsSection("PRESETS", "chip-group", "PresetTemplate", "Report.Presets");

        var saveCurrent = new Button
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            Content = "Save current filter",
        };
        saveCurrent.Classes.Add("preset-save");
        saveCurrent.Bind(Button.CommandProperty, new Binding("Report.BeginSavePresetCommand"));
        // The "!" prefix negates IsNamingPreset, so the save button and the naming panel are never
        // visible together.
        saveCurrent.Bind(Visual.IsVisibleProperty, new Binding("!Report.IsNamingPreset"));
        // This lets the bound SavePresetTip still show when the command disables the button.
        ToolTip.SetShowOnDisabled(saveCurrent, true);
        saveCurrent.Bind(ToolTip.TipProperty, new Binding("Report.SavePresetTip"));
        section.Children.Add(saveCurrent);

        var naming = new StackPanel { Spacing = 6 };
        naming.Bind(Visual.IsVisibleProperty, new Binding("Report.IsNamingPreset"));

        var nameField = new TextField
        {
            Name = "PresetNameField",
            MinWidth = 0,
            PlaceholderText = "Name this filter",
        };
        // Setting Name alone does not put the field in a name scope, so it is registered
        // explicitly under the same name.
        nameScope.Register("PresetNameField", nameField);
        nameField.Classes.Add("s");
        // With TwoWay binding, typed text is written back to Report.PresetName.
        nameField.Bind(TextBox.TextProperty, new Binding("Report.PresetName") { Mode = BindingMode.TwoWay });
        var saveOnEnter = new KeyBinding { Gesture = KeyGesture.Parse("Enter") };
        // A KeyBinding is not in the visual tree, so nameField is passed as the anchor for
        // resolving Report.SavePresetCommand against the field's data context. Pressing Enter then
        // runs the same command as the Save button.
        saveOnEnter.Bind(KeyBinding.CommandProperty, new Binding("Report.SavePresetCommand"), nameField);
        nameField.KeyBindings.Add(saveOnEnter);
        naming.Children.Add(nameField);

        var actions = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };

        var save = new SolidButton { Content = "Save" };
        save.Classes.Add("primary");
        save.Classes.Add("s");
        save.Bind(Button.CommandProperty, new Binding("Report.SavePresetCommand"));
        actions.Children.Add(save);

        var cancel = new BorderlessButton { Content = "Cancel" };
        cancel.Classes.Add("s");
        cancel.Bind(Button.CommandProperty, new Binding("Report.CancelSavePresetCommand"));
        actions.Children.Add(cancel);
        naming.Children.Add(actions);

        var note = new TextBlock { Text = "Saved on this device.", TextWrapping = TextWrapping.Wrap };
        note.Classes.Add("report-status");
        naming.Children.Add(note);

        section.Children.Add(naming);
        return section;
    }

    private Control BuildCategorySection()
    {
        var block = new StackPanel { Spacing = 10 };

        var combineRow = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 10 };
        combineRow.Bind(ToolTip.TipProperty, new Binding("Report.CombineModeTip"));

        var combineLabel = FacetLabel("COMBINE");
        // Overrides the facet label's default margin and alignment so the label lines up with the
        // segmented control in this row.
        combineLabel.Margin = new Thickness(0);
        combineLabel.VerticalAlignment = VerticalAlignment.Center;
        combineRow.Children.Add(combineLabel);

        var combine = new SegmentedButton();
        combine.Classes.Add("compact");
        combine.Classes.Add("s");
        // The selected index follows item order: 0 is And and 1 is Or. Reordering the two items
        // below would swap which mode each index selects.
        combine.Bind(SegmentedButton.SelectedIndexProperty, new Binding("Report.CombineModeIndex") { Mode = BindingMode.TwoWay });
        combine.Items.Add(new SegmentedButtonItem { Content = "And" });
        combine.Items.Add(new SegmentedButtonItem { Content = "Or" });
        combineRow.Children.Add(combine);
        block.Children.Add(combineRow);

        var unavailable = new TextBlock
        {
            Text = "This report server cannot answer the category-totals route; the categories still filter.",
            TextWrapping = TextWrapping.Wrap,
        };
        unavailable.Classes.Add("report-status");
        // Only the explanatory line depends on CategoryTotalsUnavailable; the category lists below
        // stay visible either way.
        unavailable.Bind(Visual.IsVisibleProperty, new Binding("Report.CategoryTotalsUnavailable"));
        block.Children.Add(unavailable);

        var lists = new Grid { RowDefinitions = new RowDefinitions("Auto,Auto"), RowSpacing = 20 };
        lists.Classes.Add("category-lists");
        // Adds the "stale" class to the lists grid while CategoryTotalsStale is true and removes
        // it when false, so styles can mark totals that are out of date.
        lists.BindClass("stale", new Binding("Report.CategoryTotalsStale"), null);

        var madeHands = ItemsSection("MADE HANDS", "category-list", "CategoryRowTemplate", "Report.MadeHandCategories");
        Grid.SetRow(madeHands, 0);
        lists.Children.Add(madeHands);

        var draws = ItemsSection("DRAWS", "category-list", "CategoryRowTemplate", "Report.DrawCategories");
        Grid.SetRow(draws, 1);
        lists.Children.Add(draws);

        block.Children.Add(lists);
        return block;
    }

    private Control BuildFooter()
    {
        // Two star columns give Clear all and Done equal widths, separated by 12 pixels.
        var buttons = new Grid { ColumnDefinitions = new ColumnDefinitions("*,*"), ColumnSpacing = 12 };

        var clear = new OutlineButton { HorizontalAlignment = HorizontalAlignment.Stretch, Content = "Clear all" };
        Grid.SetColumn(clear, 0);
        clear.Classes.Add("secondary");
        clear.Classes.Add("m");
        clear.Bind(Button.CommandProperty, new Binding("Report.ClearFiltersCommand"));
        // IsEnabled is bound to CanClearFilters in addition to the command, so the button's
        // enabled state follows that flag.
        clear.Bind(InputElement.IsEnabledProperty, new Binding("Report.CanClearFilters"));
        buttons.Children.Add(clear);

        var done = new SolidButton { HorizontalAlignment = HorizontalAlignment.Stretch, Content = "Done" };
        Grid.SetColumn(done, 1);
        done.Classes.Add("primary");
        done.Classes.Add("m");
        done.Bind(Button.CommandProperty, new Binding("Report.CloseFiltersCommand"));
        buttons.Children.Add(done);

        var footer = new Border { Child = buttons };
        Grid.SetRow(footer, 2);
        footer.Classes.Add("sheet-footer");
        return footer;
    }

    /// <summary>
    /// Each section is a vertical stack with the section class and a facet label on top; callers
    /// add their own content after the label.
    /// </summary>
    private static StackPanel Section(string label)
    {
        var section = new StackPanel();
        section.Classes.Add("sheet-section");
        section.Children.Add(FacetLabel(label));
        return section;
    }

    private static TextBlock FacetLabel(string text)
    {
        var label = new TextBlock { Text = text };
        label.Classes.Add("facet-label");
        return label;
    }

    private StackPanel ItemsSection(string label, string listClass, string templateKey, string itemsPath)
    {
        var section = Section(label);
        // FindResource searches upward from this view. If the key is missing or the resource is
        // not an IDataTemplate, the cast yields null and ItemTemplate stays unset.
        var items = new ItemsControl { ItemTemplate = this.FindResource(templateKey) as IDataTemplate };
        items.Classes.Add(listClass);
        // The items path is resolved against the data context, the same way as the other Report
        // bindings in the sheet.
        items.Bind(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
        section.Children.Add(items);
        return section;
    }
}
