/*
 * Builds the paywall's badge chips in code. A trial chip and a plan-selection badge sit in one
 * panel, and each can show a star icon and a crown icon. The visibility and text of every chip and
 * icon come from bindings by property name, so they follow whatever data context the controls
 * inherit. A data template for PaywallViewModel is also provided.
 */
using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Svg.Skia;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    private const string PaywallStarIconPath = "avares://Belrirel.AvaloniaTheme/Assets/Icons/paywall-star.svg";
    private const string CrownIconPath = "avares://Belrirel.AvaloniaTheme/Assets/Icons/crown.svg";

    public PaywallView()
    {
        InitializeComponent();
    }

    private static Control BuildBadgeChips()
    {
        // A plain Panel stacks its children in the same space, so the two chips overlap if both
        // bindings make them visible at once.
        var panel = new Panel();

        var trialChip = new Chip();
        panel.Children.Add(trialChip);
        AutomationProperties.SetAutomationId(trialChip, "PaywallTrialChip");
        trialChip.Classes.Add("solid");
        trialChip.Classes.Add("neutral");
        trialChip.Classes.Add("s");
        trialChip.Bind(Visual.IsVisibleProperty, new Binding("IsTrialChipVisible"));
        trialChip.Bind(Chip.TextProperty, new Binding("TrialChipText"));
        // These strings are binding paths resolved at runtime, so renaming a view-model property
        // means updating them here too.
        trialChip.InnerLeftContent = BuildBadgeIcons("IsTrialStarIconVisible", "IsTrialCrownIconVisible");

        var planSelectionBadge = new Chip();
        panel.Children.Add(planSelectionBadge);
        AutomationProperties.SetAutomationId(planSelectionBadge, "PaywallPlanSelectionBadge");
        planSelectionBadge.Classes.Add("s");
        planSelectionBadge.Bind(Visual.IsVisibleProperty, new Binding("IsPlanSelectionBadgeVisible"));
        planSelectionBadge.Bind(Chip.TextProperty, new Binding("PlanSelectionBadgeText"));
        planSelectionBadge.InnerLeftContent = BuildBadgeIcons("IsPlanSelectionStarIconVisible", "IsPlanSelectionCrownIconVisible");

        return panel;
    }

    private static StackPanel BuildBadgeIcons(string starVisibilityPath, string crownVisibilityPath)
    {
        var icons = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4d
        };
        icons.Children.Add(BuildIcon(PaywallStarIconPath, starVisibilityPath));
        icons.Children.Add(BuildIcon(CrownIconPath, crownVisibilityPath));
        return icons;
    }

    private static Svg BuildIcon(string path, string visibilityPath)
    {
        // The base URI only matters for relative paths, because Path here is always an absolute
        // avares URI.
        var icon = new Svg(new Uri("avares://Belrirel.Ui/"))
        {
            Width = 12d,
            Height = 12d,
            Path = path
        };
        // Each icon's visibility is bound on its own, so a chip can show the star, the crown, both
        // or neither.
        icon.Bind(Visual.IsVisibleProperty, new Binding(visibilityPath));
        return icon;
    }

    /// <summary>
    /// The template ignores both the item and its context and builds the same content for every
    /// PaywallViewModel.
    /// </summary>
    private static IDataTemplate CreatePaywallTemplate() =>
        new FuncDataTemplate<PaywallViewModel>((_, _) => BuildPaywallTemplateContent());
}
