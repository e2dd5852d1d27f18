/*
 * Builds the paywall's plan-selection area in code: a wrapping note about plan changes sits above
 * a segmented button of plan choices. Every property is bound by path name, so values come from
 * the data context at runtime. CreatePlanSelectorTemplate wraps CreatePlanSelector in a data
 * template for PaywallViewModel, which builds a fresh set of controls for each view model it
 * displays.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    /// <summary>
    /// Gap between neighbouring panel children in the paywall's plan layouts.
    /// </summary>
    private const double PanelSpacing = 8d;

    public PaywallView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Items panel that stacks its children vertically.
    /// </summary>
    private static ITemplate<Panel?> CreateStackedPanelTemplate() =>
        new FuncTemplate<Panel?>(() => new StackPanel { Spacing = PanelSpacing });

    /// <summary>
    /// Items panel that lays its children out side by side in a single row.
    /// </summary>
    private static ITemplate<Panel?> CreateRowPanelTemplate() =>
        new FuncTemplate<Panel?>(() => new UniformGrid { ColumnSpacing = PanelSpacing, Rows = 1 });

    /// <summary>
    /// Template for the plan-change note and the plan selector of a <see cref="PaywallViewModel"/>.
    /// </summary>
    private IDataTemplate CreatePlanSelectorTemplate() =>
        new FuncDataTemplate<PaywallViewModel>((_, _) => CreatePlanSelector());

    private Control CreatePlanSelector()
    {
        var planChangeInformation = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
        };
        AutomationProperties.SetAutomationId(planChangeInformation, "PaywallPlanChangeInformation");
        planChangeInformation.Classes.Add("label-s");
        // The brush is looked up once, for the theme variant in effect now, so a later variant
        // change does not update it; when the key is not found the foreground keeps its default.
        if (this.TryFindResource("BrushGreyscale100", ActualThemeVariant, out var foreground))
        {
            planChangeInformation.Foreground = foreground as IBrush;
        }
        // Visibility and text come from separate properties, so the note can be hidden while it
        // still holds text.
        planChangeInformation.Bind(Visual.IsVisibleProperty, new Binding("IsPlanChangeInformationVisible"));
        planChangeInformation.Bind(TextBlock.TextProperty, new Binding("PlanChangeInformation"));

        var planSelector = new SegmentedButton
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };
        AutomationProperties.SetAutomationId(planSelector, "PaywallPlanSelector");
        planSelector.Classes.Add("s");
        planSelector.Bind(InputElement.IsEnabledProperty, new Binding("IsPlanSelectionEnabled"));
        planSelector.Bind(Visual.IsVisibleProperty, new Binding("IsPlanSelectionVisible"));
        planSelector.Bind(ItemsControl.ItemsSourceProperty, new Binding("PlanSelectionItems"));
        planSelector.Bind(SegmentedButton.SelectedItemProperty, new Binding("SelectedPlanSelectionItem"));
        // A style on each SegmentedButtonItem binds its IsEnabled to the item's own data, so a
        // single plan can be disabled while the selector as a whole stays enabled through
        // IsPlanSelectionEnabled.
        planSelector.Styles.Add(new Style(selector => selector.OfType<SegmentedButtonItem>())
        {
            Setters =
            {
                new Setter(InputElement.IsEnabledProperty, new Binding("IsEnabled")),
            },
        });
        // With Rows fixed at 1, the UniformGrid gives each plan an equal-width column, so three
        // plans each take a third of the stretched width.
        planSelector.ItemsPanel = CreateRowPanelTemplate();
        planSelector.ItemTemplate = new FuncDataTemplate<PlanSelectionItem>(
            (item, _) => CreatePlanSelectionItemContent(item));

        // The note goes above the selector, 8 units apart; when both visibility bindings are
        // false, the panel shows nothing.
        return new StackPanel
        {
            Spacing = PanelSpacing,
            Children =
            {
                planChangeInformation,
                planSelector,
            },
        };
    }
}
