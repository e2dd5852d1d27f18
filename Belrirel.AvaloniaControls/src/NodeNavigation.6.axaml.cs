/*
 * Builds in code the pieces of the node navigation view: a toggle for marking a parent node as a
 * decision point, plain and horizontal stack panels, and small board cards. Each control binds to
 * its own data context for per-item values. The toggle's command instead comes from the
 * NodeNavigation's Model property. The card's reveal state comes from the nearest NodeNavigation
 * ancestor.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls;

public partial class NodeNavigation : UserControl
{
    /// <summary>
    /// Builds the toggle that marks a parent node as a decision point.
    /// </summary>
    private Control CreateTeltetecToggle()
    {
        var toggle = new ClearButton
        {
            MinHeight = 0,
            Padding = new Thickness(0),
            VerticalAlignment = VerticalAlignment.Center
        };
        toggle.Classes.Add("teltetec-toggle");
        // The class follows the item's IsTeltetecDecisionPoint, so the toggle's look can change
        // with the flag.
        toggle.BindClass("decision-point", new Binding(nameof(ParentNodeDisplay.IsTeltetecDecisionPoint)), null);
        // Source is this control, so the command resolves through its Model property rather than
        // through the item data context.
        toggle.Bind(Button.CommandProperty, new Binding($"{ModelProperty.Name}.ToggleTeltetecDecisionCommand") { Source = this });
        // The item's NodeId is passed as the parameter, so one shared command knows which node to
        // toggle.
        toggle.Bind(Button.CommandParameterProperty, new Binding(nameof(ParentNodeDisplay.NodeId)));

        // A Panel overlays its children, so both icons share the same space, and their classes let
        // styles tell them apart.
        var panel = new Panel();
        toggle.Content = panel;

        var defaultIcon = new Image();
        panel.Children.Add(defaultIcon);
        defaultIcon.Classes.Add("teltetec-default");
        defaultIcon.Source = SvgCache.TeltetecIcon;

        var highlightIcon = new Image();
        panel.Children.Add(highlightIcon);
        highlightIcon.Classes.Add("teltetec-highlight");
        highlightIcon.Source = SvgCache.TeltetecIconHighlight;

        return toggle;
    }

    private static Panel CreateStackPanel() => new StackPanel();

    private static Panel CreateHorizontalStackPanel()
    {
        var panel = new StackPanel();
        // Template priority sits below local values, so a value set directly on the panel still
        // overrides these defaults.
        panel.SetValue(Visual.ClipToBoundsProperty, false, BindingPriority.Template);
        panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
        panel.SetValue(StackPanel.SpacingProperty, 3d, BindingPriority.Template);
        return panel;
    }

    /// <summary>
    /// Builds a small card bound to the current card text.
    /// </summary>
    private static Control CreateBoardCard()
    {
        var card = new PokerCard();
        // An empty binding takes the whole data context as the card value.
        card.Bind(PokerCard.CardProperty, new Binding());
        card.ClipToBounds = false;
        // This looks up the nearest NodeNavigation ancestor, so every card in the view follows
        // that control's ShowingCards value.
        card.Bind(PokerCard.IsShowingCardsProperty, new Binding(ShowingCardsProperty.Name)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(NodeNavigation)
            }
        });
        card.PokerCardSize = PokerCardSize.Small;
        card.UseLayoutRounding = true;
        return card;
    }
}
