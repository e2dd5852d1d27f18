/*
 * Builds, in code, the button shown for each navigation node. The button's style classes, command,
 * tooltip and content are bound to its data context and to properties of the element named
 * "UserControl". Each class binding switches on one of the styles added to the button's own Styles
 * collection, and those styles set background, foreground, opacity, cursor and enabled state. The
 * content is a three-column grid with the bound probability text on the left and two small round
 * markers on the right.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using System.Windows.Input;
using R3;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.VisualTree;
using Belrirel.StrategyPlot.ViewModels;

namespace Belrirel.AvaloniaControls
{
    public partial class NodeNavigation : UserControl
    {
#nullable enable
        /// <summary>
        /// Static and stateless, so each call returns a new button with its own styles and
        /// bindings. Paths without a source resolve against the button's data context, and
        /// ElementName bindings resolve against an element named "UserControl" in the button's name
        /// scope.
        /// </summary>
        private static Button BuildNodeButton()
        {
            var button = new Button
            {
                MinHeight = 0,
                Margin = new Thickness(1),
                Padding = new Thickness(5),
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };

            // The leading "!" negates the value, so btn-clear and selected (bound to the same
            // ByteCode value) are on in opposite cases.
            button.BindClass("btn-clear", new Binding("!ByteCode"), null!);
            // Bound to the control, not the node, so every button shares this flag.
            button.BindClass("disable-dead-nodes", new Binding { ElementName = "UserControl", Path = "DisableDeadNodes" }, null!);
            button.BindClass("end-node-fold", new Binding("EndNodeFold"), null!);
            button.BindClass("is-line-never-taken", new Binding("IsLineNeverTaken"), null!);
            button.BindClass("is-low-freq", new Binding("IsLowFrequency"), null!);
            button.BindClass("most-recent", new Binding("IsMostRecent"), null!);
            button.BindClass("selected", new Binding("ByteCode"), null!);
            // The command comes from the control, and the empty Binding on the next line passes
            // the node's own data context as the parameter.
            button.Bind(Button.CommandProperty, new Binding { ElementName = "UserControl", Path = "DeadNodeCommand" });
            button.Bind(Button.CommandParameterProperty, new Binding());
            button.FontSize = 12;
            // Keeps the tooltip available when the end-node-fold or dead-node styles disable the
            // button.
            ToolTip.SetShowOnDisabled(button, true);
            button.Bind(ToolTip.TipProperty, new Binding("ToolTip"));
            // The class is set only when the node's Candidate and the control's MarkDeadNode are
            // both true. For example, Candidate true and MarkDeadNode false leaves it off.
            button.BindClass("dead-node", new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    new Binding("Candidate"),
                    new Binding { ElementName = "UserControl", Path = "MarkDeadNode" },
                },
            }, null!);

            // The nested style needs both classes, so a dead node is disabled only while
            // DisableDeadNodes is also true. Marking alone changes nothing here.
            button.Styles.Add(new Style(x => x.OfType<Button>().Class("dead-node"))
            {
                Children =
                {
                    new Style(x => x.Nesting().Class("disable-dead-nodes"))
                    {
                        Setters = { new Setter(InputElement.IsEnabledProperty, false) },
                    },
                },
            });
            // Both selected and most-recent set Background. Among matching styles the later one
            // wins, so most-recent's 0.5 white applies when both classes are on.
            button.Styles.Add(new Style(x => x.OfType<Button>().Class("selected"))
            {
                Setters =
                {
                    new Setter(TemplatedControl.BackgroundProperty, new SolidColorBrush(Colors.White, 0.1)),
                    new Setter(Visual.OpacityProperty, 1d),
                },
            });
            button.Styles.Add(new Style(x => x.OfType<Button>().Class("most-recent"))
            {
                Setters = { new Setter(TemplatedControl.BackgroundProperty, new SolidColorBrush(Colors.White, 0.5)) },
            });
            // The second child style targets the template part named PART_ContentPresenter, so the
            // hover background is set on the presenter inside the template rather than on the
            // button.
            button.Styles.Add(new Style(x => x.OfType<Button>().Class("btn-clear"))
            {
                Children =
                {
                    new Style(x => x.Nesting().Class(":pointerover"))
                    {
                        Setters = { new Setter(Visual.OpacityProperty, 1d) },
                    },
                    new Style(x => x.Nesting().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                    {
                        Setters = { new Setter(ContentPresenter.BackgroundProperty, new SolidColorBrush(Colors.White, 0.5)) },
                    },
                },
            });
            // Low-frequency nodes are drawn at 0.8 opacity. The next two styles restore full
            // opacity on hover and reapply the same foreground to the presenter, so the text keeps
            // this colour while hovered.
            button.Styles.Add(new Style(x => x.OfType<Button>().Class("is-low-freq"))
            {
                Setters =
                {
                    new Setter(TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush(0xFFFFB300)),
                    new Setter(Visual.OpacityProperty, 0.8),
                },
            });
            button.Styles.Add(new Style(x => x.OfType<Button>().Class("is-low-freq").Class(":pointerover"))
            {
                Setters = { new Setter(Visual.OpacityProperty, 1d) },
            });
            button.Styles.Add(new Style(x => x.OfType<Button>().Class("is-low-freq").Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
            {
                Setters = { new Setter(TextElement.ForegroundProperty, new ImmutableSolidColorBrush(0xFFFFB300)) },
            });
            // Besides the colour and dimming, the arrow cursor replaces any pointer cursor for
            // these nodes.
            button.Styles.Add(new Style(x => x.OfType<Button>().Class("is-line-never-taken"))
            {
                Setters =
                {
                    new Setter(TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush(0xFFFF6B6B)),
                    new Setter(Visual.OpacityProperty, 0.8),
                    new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow)),
                },
            });
            // Only the hover foreground changes here. The 0.8 opacity stays because no hover
            // opacity style exists for this class.
            button.Styles.Add(new Style(x => x.OfType<Button>().Class("is-line-never-taken").Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
            {
                Setters = { new Setter(TextElement.ForegroundProperty, new ImmutableSolidColorBrush(0xFFFF4444)) },
            });
            // Folded end nodes are disabled and dimmed, but they keep their tooltip because of
            // ShowOnDisabled.
            button.Styles.Add(new Style(x => x.OfType<Button>().Class("end-node-fold"))
            {
                Setters =
                {
                    new Setter(InputElement.IsEnabledProperty, false),
                    new Setter(Visual.OpacityProperty, 0.8),
                },
            });

            var probabilityText = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = 12,
            };
            // No converter is set, so the text shows the bound value as the binding turns it into
            // a string.
            probabilityText.Bind(TextBlock.TextProperty, new Binding("CalculatedProbability"));

            var leftPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Children = { probabilityText },
            };
            Grid.SetColumn(leftPanel, 0);

            // Width and height 8 with corner radius 4 make the marker a circle.
            var corroboratedMarker = new Border
            {
                Width = 8,
                Height = 8,
                VerticalAlignment = VerticalAlignment.Center,
                Background = new ImmutableSolidColorBrush(0xFF8B0000),
                BorderBrush = new ImmutableSolidColorBrush(0xFFDAA520),
                BorderThickness = new Thickness(0.5),
                CornerRadius = new CornerRadius(4),
            };
            corroboratedMarker.Bind(Visual.IsVisibleProperty, new Binding("HasBeenCorroborated"));

            var deadNodeMarker = new Border
            {
                Width = 8,
                Height = 8,
                VerticalAlignment = VerticalAlignment.Center,
                Background = new ImmutableSolidColorBrush(0xFF0000CD),
                BorderBrush = new ImmutableSolidColorBrush(0xFFDAA520),
                BorderThickness = new Thickness(0.5),
                CornerRadius = new CornerRadius(4),
            };
            // Uses the same And binding as the dead-node class, so this marker is visible exactly
            // when that class is on.
            deadNodeMarker.Bind(Visual.IsVisibleProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    new Binding("Candidate"),
                    new Binding { ElementName = "UserControl", Path = "MarkDeadNode" },
                },
            });

            var rightPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Children = { corroboratedMarker, deadNodeMarker },
            };
            // The star column between the Auto columns takes the leftover width of the
            // horizontally stretched button, which pushes the markers to the right edge.
            Grid.SetColumn(rightPanel, 2);

            button.Content = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                Children = { leftPanel, rightPanel },
            };

            return button;
        }
    }
}
