/*
 * Builds a drill table view whose code-behind constructs a dimmed result overlay in code and
 * animates its card in and out. Everything the overlay shows or does comes from string bindings
 * against the data context, so the view model must expose IsZeroFrequencyPlayShowing,
 * LastActionResult, IsLastHand, PlayNextHandCommand and TryAgainCommand under exactly those names.
 * One boolean drives showing and hiding: it toggles a style class on the card, and each of two
 * nested styles carries its own scale animation from BuildScaleAnimation.
 */
namespace Belrirel.Ui.Features.Drills {
    using System;
    using Avalonia.Controls;
    using global::Avalonia.Controls.Primitives;
    using global::Avalonia.Data;
    using global::Avalonia.Data.Core;
    using global::Avalonia.Platform;
    using global::Avalonia.Media;
    using global::Avalonia.Media.Immutable;
    using global::Avalonia.Media.Imaging;
    using global::Avalonia.Layout;
    using global::Avalonia.Input;
    using global::Avalonia.Controls.Converters;
    using global::Avalonia.Controls.Shapes;
    using global::Avalonia.Markup.Xaml.MarkupExtensions;
    using global::Avalonia.Animation;
    using global::Avalonia;
    using CommunityToolkit.Mvvm.ComponentModel;
    using CommunityToolkit.Mvvm.Input;
    using Avalonia.Media.Transformation;
    using System.Numerics;
    using Avalonia.Styling;
    using Avalonia.Threading;
    using Belrirel.AvaloniaControls;
    using Belrirel.AvaloniaTheme;
    using Belrirel.AvaloniaTheme.Responsive;

    public partial class DrillTableView : UserControl {
        public DrillTableView() {
            // Loads the paired .axaml markup; it must run before any part declared there is used.
            InitializeComponent();
        }

        /// <summary>
        ///   Builds the dimmed overlay whose card reports the last action's result and offers to
        ///   play the next hand or try again. The card scales in while the view model says it is
        ///   showing and scales back out otherwise.
        /// </summary>
        private static Control BuildZeroFreqPlayOverlay(IServiceProvider serviceProvider) {
            var overlay = new Panel {
                Background = new ImmutableSolidColorBrush(0x80000000u)
            };

            // Theme brushes are resolved through serviceProvider, and the "as IBrush" casts leave
            // a property null when the resource is not a brush.
            var border = new Border {
                MaxWidth = 420d,
                Margin = new Thickness(16d),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Background = new StaticResourceExtension("BrushGreyscale800").ProvideValue(serviceProvider) as IBrush,
                BorderBrush = new StaticResourceExtension("TableCellBorderBrush").ProvideValue(serviceProvider) as IBrush,
                BorderThickness = new Thickness(1d),
                BoxShadow = BoxShadows.Parse("0 22 48 0 #33000000, 0 6 16 0 #52000000"),
                CornerRadius = new CornerRadius(16d)
            };
            border.Classes.Add("zero-freq-play-border");
            // The class is present exactly while IsZeroFrequencyPlayShowing is true, so the view
            // model never touches styles directly.
            border.BindClass("is-showing", new Binding("IsZeroFrequencyPlayShowing"), null);
            // Two mutually exclusive nested styles match the card with and without "is-showing".
            // Flipping the class swaps which one applies and starts that style's animation.
            border.Styles.Add(new Style(x => x.OfType<Border>().Class("zero-freq-play-border")) {
                Children = {
                    new Style(x => x.Nesting().Class("is-showing")) {
                        // Each setter installs a ScaleTransform as the render transform for the
                        // ScaleX and ScaleY keyframes to act on, and holds the resting scale once
                        // the animation ends.
                        Animations = { BuildScaleAnimation(0d, 1d) },
                        Setters = { new Setter(Visual.RenderTransformProperty, new ScaleTransform(1d, 1d)) }
                    },
                    new Style(x => x.Nesting().Not(y => y.Class("is-showing"))) {
                        Animations = { BuildScaleAnimation(1d, 0d) },
                        Setters = { new Setter(Visual.RenderTransformProperty, new ScaleTransform(0d, 0d)) }
                    }
                }
            });
            overlay.Children.Add(border);

            var content = new StackPanel {
                Spacing = 20d
            };
            var margin = new ResponsiveThicknessExtension {
                Default = new Thickness(24d, 20d, 24d, 20d),
                Small = new Thickness(16d)
            };
            // The margin is bound rather than assigned so it can switch between the Default and
            // Small thickness as the responsive size changes.
            content.Bind(Layoutable.MarginProperty, margin.ProvideValue(serviceProvider));
            border.Child = content;

            var message = new TextBlock {
                Foreground = new StaticResourceExtension("BrushGreyscale050").ProvideValue(serviceProvider) as IBrush,
                TextWrapping = TextWrapping.Wrap
            };
            message.Classes.Add("h5");
            // LastActionResult is turned into inline runs by the converter rather than plain text,
            // so the message can carry formatted spans.
            message.Bind(TextBlock.InlinesProperty, new Binding("LastActionResult") {
                Converter = DrillTableConverters.SolverNeverMessage
            });
            content.Children.Add(message);

            var actions = new StackPanel {
                Spacing = 10d
            };
            content.Children.Add(actions);

            var playNextHand = new SolidButton {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Content = "Play next hand",
                IsDefault = true
            };
            playNextHand.Classes.Add("primary");
            playNextHand.Classes.Add("m");
            // ButtonHotkey attaches N as this button's hotkey; the Try again button gets T the
            // same way.
            ButtonHotkey.SetKey(playNextHand, Key.N);
            playNextHand.Bind(Button.CommandProperty, new Binding("PlayNextHandCommand"));
            // The leading "!" negates the bound value, so this button hides on the last hand and
            // leaves only Try again.
            playNextHand.Bind(Visual.IsVisibleProperty, new Binding("!IsLastHand"));
            actions.Children.Add(playNextHand);

            // IsCancel lets Escape trigger this button, just as IsDefault lets Enter trigger Play
            // next hand.
            var tryAgain = new SolidButton {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Content = "Try again",
                IsCancel = true
            };
            tryAgain.Classes.Add("secondary");
            tryAgain.Classes.Add("m");
            ButtonHotkey.SetKey(tryAgain, Key.T);
            tryAgain.Bind(Button.CommandProperty, new Binding("TryAgainCommand"));
            actions.Children.Add(tryAgain);

            return overlay;
        }

        /// <summary>
        /// Two keyframes scale both axes together from "from" to "to" over 200 ms, and
        /// FillMode.Forward keeps the final value afterwards. For example, (0, 1) grows the card
        /// from nothing to full size, and (1, 0) shrinks it back to zero, where it stays invisible.
        /// </summary>
        private static Animation BuildScaleAnimation(double from, double to) {
            return new Animation {
                FillMode = FillMode.Forward,
                IterationCount = new IterationCount(1),
                Duration = TimeSpan.FromMilliseconds(200),
                Children = {
                    new KeyFrame {
                        Cue = new Cue(0d),
                        Setters = {
                            new Setter(ScaleTransform.ScaleXProperty, from),
                            new Setter(ScaleTransform.ScaleYProperty, from)
                        }
                    },
                    new KeyFrame {
                        Cue = new Cue(1d),
                        Setters = {
                            new Setter(ScaleTransform.ScaleXProperty, to),
                            new Setter(ScaleTransform.ScaleYProperty, to)
                        }
                    }
                }
            };
        }
    }
}
