/*
 * Builds, in code, the button that shows one child node. The node (a ChildNodeDisplay) is the
 * button's data context, and this NodeNavigation is the binding source for Model, DisableDeadNodes
 * and MarkDeadNode. Styles can key on CSS-like classes that are bound to the node's boolean flags.
 * A click runs the model's SelectChildCommand with the node as its parameter. Inside, a grid puts
 * the label at the left and marker dots at the right.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media.Immutable;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls {
    public partial class NodeNavigation : UserControl {
        // Button shown for each child node; its data context is a ChildNodeDisplay.
        private Control BuildChildNodeButton() {
            var button = new ClearButton {
                MinHeight = 0,
                Margin = new Thickness(1),
                Padding = new Thickness(5),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Center,
            };
            button.Classes.Add("child-node");

            // This class tracks the control's DisableDeadNodes property, so every child button
            // gets the same value whatever its node.
            button.BindClass("disable-dead-nodes", new Binding(DisableDeadNodesProperty.Name) { Source = this }, null);
            button.BindClass("end-node-fold", new Binding("IsEndNodeFold"), null);
            button.BindClass("is-line-never-taken", new Binding("IsLineNeverTaken"), null);
            button.BindClass("is-low-freq", new Binding("IsLowFreq"), null);
            button.BindClass("locked", new Binding("IsLocked"), null);
            button.BindClass("most-recent", new Binding("IsMostRecent"), null);
            button.BindClass("review-path", new Binding("IsReviewPath"), null);
            button.BindClass("selected", new Binding("IsSelected"), null);

            // The path runs through this control's Model property, so the command follows
            // whichever model is currently assigned.
            button.Bind(Button.CommandProperty, new Binding(ModelProperty.Name + ".SelectChildCommand") { Source = this });
            // An empty binding passes the data context itself, the ChildNodeDisplay, as the
            // command parameter.
            button.Bind(Button.CommandParameterProperty, new Binding());
            button.FontSize = 12;
            // Keeps the node's tooltip available even when the button is disabled, for example
            // when the command cannot execute.
            ToolTip.SetShowOnDisabled(button, true);
            button.Bind(ToolTip.TipProperty, new Binding("ToolTip"));

            // The class is applied only when the node is dead and the control's MarkDeadNode is
            // on. For example, IsDead true with MarkDeadNode false gives And = false, so there is
            // no class.
            var deadNode = new MultiBinding { Converter = BoolConverters.And };
            deadNode.Bindings.Add(new Binding("IsDead"));
            deadNode.Bindings.Add(new Binding(MarkDeadNodeProperty.Name) { Source = this });
            button.BindClass("dead-node", deadNode, null);

            // Column layout is auto, star, auto. The star column takes the spare width and pushes
            // the marker panel to the right edge.
            var grid = new Grid();
            button.Content = grid;
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            grid.ColumnDefinitions.Add(new ColumnDefinition(1, GridUnitType.Star));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

            var labelPanel = new StackPanel { Orientation = Orientation.Horizontal };
            grid.Children.Add(labelPanel);
            Grid.SetColumn(labelPanel, 0);
            var label = new TextBlock {
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = 12,
            };
            label.Bind(TextBlock.TextProperty, new Binding("Label"));
            labelPanel.Children.Add(label);

            var markerPanel = new StackPanel { Orientation = Orientation.Horizontal };
            grid.Children.Add(markerPanel);
            Grid.SetColumn(markerPanel, 2);

            // An 8x8 border with corner radius 4 draws as a small round dot.
            var flaggedDot = new Border {
                Width = 8,
                Height = 8,
                VerticalAlignment = VerticalAlignment.Center,
                Background = new ImmutableSolidColorBrush(0xFF8B0000),
                BorderBrush = new ImmutableSolidColorBrush(0xFFDAA520),
                BorderThickness = new Thickness(0.5),
                CornerRadius = new CornerRadius(4),
            };
            markerPanel.Children.Add(flaggedDot);
            flaggedDot.Bind(Visual.IsVisibleProperty, new Binding("IsFlagged"));

            var deadDot = new Border {
                Width = 8,
                Height = 8,
                VerticalAlignment = VerticalAlignment.Center,
                Background = new ImmutableSolidColorBrush(0xFF0000CD),
                BorderBrush = new ImmutableSolidColorBrush(0xFFDAA520),
                BorderThickness = new Thickness(0.5),
                CornerRadius = new CornerRadius(4),
            };
            markerPanel.Children.Add(deadDot);
            // Uses the same And condition as the dead-node class, so the dot appears exactly when
            // that class is applied.
            var deadDotVisible = new MultiBinding { Converter = BoolConverters.And };
            deadDotVisible.Bindings.Add(new Binding("IsDead"));
            deadDotVisible.Bindings.Add(new Binding(MarkDeadNodeProperty.Name) { Source = this });
            deadDot.Bind(Visual.IsVisibleProperty, deadDotVisible);

            return button;
        }
    }
}
