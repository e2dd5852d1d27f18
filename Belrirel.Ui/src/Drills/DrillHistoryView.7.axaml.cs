/*
 * Builds, in code, the visual tree for one hand entry in a narrow layout: a bordered card whose
 * top row shows the hero's cards, the board (or a Preflop label) and a button that sends the entry
 * to an open-in-sim command, and whose second row sets the player's action beside the best action
 * and the EV. Every binding reads the entry's data context, except the command, which comes from
 * the enclosing DrillHistoryView. A hidden expandable section sits under these rows. Its IsVisible
 * drives the "expanded" class on both the ▲/▼ indicator and the arrow below the card, so whatever
 * shows the section also flips both markers.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Transformation;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Platform.Storage;
using Avalonia.Styling;
using Avalonia.Threading;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Core;
using Belrirel.Ui.Dialogs;
using System;
using System.IO;
using System.Linq;
using SvgControl = Avalonia.Svg.Skia.Svg;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillHistoryView : UserControl
{
    private partial class XamlClosure_5
    {
        /// <summary>
        /// Returns a root Panel in which the card and the arrow overlap. The arrow is aligned to
        /// the bottom centre, so it lands on the card's lower edge rather than below it.
        /// </summary>
        public static object Build_13(IServiceProvider serviceProvider)
        {
            var root = new Panel { Margin = new Thickness(12, 6, 12, 6) };

            // Starts hidden, and its content is only built from Build_18 when needed. It is
            // registered under its name in the scope's INameScope, if there is one, so it can be
            // looked up as "MobileExpandedContent".
            var expandedContent = new DeferredGate
            {
                Name = "MobileExpandedContent",
                IsVisible = false,
                DeferredContent = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(Build_18, serviceProvider)
            };
            (serviceProvider.GetService(typeof(INameScope)) as INameScope)?.Register("MobileExpandedContent", expandedContent);

            var card = new Border { Padding = new Thickness(12) };
            card.Classes.Add("mobile-hand-card");
            // The whole card takes the "incorrect" class whenever the entry's IsIncorrect is true.
            card.BindClass("incorrect", new Binding("IsIncorrect"), null);

            var cardContent = new StackPanel();

            var dataStack = new StackPanel { Margin = new Thickness(0, 5, 0, 5), IsVisible = true, Spacing = 10 };
            dataStack.Classes.Add("data-stack");

            // Hero cards, board and the solver link
            var summaryGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto") };

            // The 24-pixel left inset mirrors the 24-pixel right inset on the sim column, which
            // keeps the three columns balanced inside the card.
            var heroColumn = new StackPanel { Margin = new Thickness(24, 0, 0, 0), Spacing = 5 };
            Grid.SetColumn(heroColumn, 0);
            // Each column gets its own caption from CreateCaption, because a control can only have
            // one parent.
            heroColumn.Children.Add(CreateCaption("Hero"));
            var heroCards = new ItemsControl
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                ItemsPanel = new ItemsPanelTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(Build_14, serviceProvider) },
                ItemTemplate = new DataTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(Build_15, serviceProvider) }
            };
            heroCards.Bind(ItemsControl.ItemsSourceProperty, new Binding("HeroCards"));
            heroColumn.Children.Add(heroCards);
            summaryGrid.Children.Add(heroColumn);

            var boardColumn = new StackPanel { Spacing = 5 };
            Grid.SetColumn(boardColumn, 1);
            boardColumn.Children.Add(CreateCaption("Board"));
            // Overlays the Preflop label and the board cards in the same space. The label shows
            // only when IsPreflop is true.
            var boardPanel = new Panel();
            var preflopText = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Opacity = 0.6,
                Text = "Preflop"
            };
            preflopText.Bind(Visual.IsVisibleProperty, new Binding("IsPreflop"));
            boardPanel.Children.Add(preflopText);
            var boardCards = new ItemsControl
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                ItemsPanel = new ItemsPanelTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(Build_16, serviceProvider) },
                ItemTemplate = new DataTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(Build_17, serviceProvider) }
            };
            boardCards.Bind(ItemsControl.ItemsSourceProperty, new Binding("BoardCards"));
            boardPanel.Children.Add(boardCards);
            boardColumn.Children.Add(boardPanel);
            summaryGrid.Children.Add(boardColumn);

            var simColumn = new StackPanel
            {
                Margin = new Thickness(0, 0, 24, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Spacing = 2
            };
            Grid.SetColumn(simColumn, 2);
            simColumn.Children.Add(CreateCaption("Sim"));
            var openInSimButton = new Button
            {
                Content = new SvgControl(serviceProvider)
                {
                    Height = 14,
                    Margin = new Thickness(0, 0, 0, 12),
                    Path = "avares://Belrirel.AvaloniaControls/Assets/Icons/open-external.svg"
                }
            };
            openInSimButton.Classes.Add("btn-clear");
            // The item's own data context is the hand entry, so the command is reached by walking
            // up to the enclosing DrillHistoryView and reading OpenInSimCommand from that view's
            // DataContext.
            openInSimButton.Bind(Button.CommandProperty, new Binding("DataContext.OpenInSimCommand")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(DrillHistoryView) }
            });
            // An empty Binding passes the current data context, the hand entry itself, as the
            // command parameter.
            openInSimButton.Bind(Button.CommandParameterProperty, new Binding());
            simColumn.Children.Add(openInSimButton);
            summaryGrid.Children.Add(simColumn);

            dataStack.Children.Add(summaryGrid);

            // Player action, best action and EV
            var actionGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,*,*,Auto") };
            actionGrid.Classes.Add("mobile-card");

            var heroActionColumn = new StackPanel { Spacing = 2 };
            Grid.SetColumn(heroActionColumn, 0);
            heroActionColumn.Children.Add(CreateCaption("You"));
            var heroActionText = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
            // The player's action and the EV are marked "incorrect-action" by the same IsIncorrect
            // flag, while the best action is never marked.
            heroActionText.BindClass("incorrect-action", new Binding("IsIncorrect"), null);
            heroActionText.Bind(TextBlock.TextProperty, new Binding("HeroAction") { Converter = BelrirelConverters.TruncateAction });
            heroActionColumn.Children.Add(heroActionText);
            actionGrid.Children.Add(heroActionColumn);

            var bestActionColumn = new StackPanel { Spacing = 2 };
            Grid.SetColumn(bestActionColumn, 1);
            bestActionColumn.Children.Add(CreateCaption("Best"));
            var bestActionText = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
            bestActionText.Bind(TextBlock.TextProperty, new Binding("BestAction") { Converter = BelrirelConverters.TruncateAction });
            bestActionColumn.Children.Add(bestActionText);
            actionGrid.Children.Add(bestActionColumn);

            var evColumn = new StackPanel { Spacing = 2 };
            Grid.SetColumn(evColumn, 2);
            evColumn.Children.Add(CreateCaption("EV BB"));
            var evRow = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                Orientation = Orientation.Horizontal
            };
            var evText = new TextBlock();
            evText.BindClass("incorrect-action", new Binding("IsIncorrect"), null);
            // Shows at most two decimals and drops trailing zeros, so 1.234 becomes "1.23", 2.5
            // stays "2.5" and 3 becomes "3". If the EvBb binding fails, "0" is shown instead.
            evText.Bind(TextBlock.TextProperty, new Binding("EvBb") { StringFormat = "{0:0.##}", FallbackValue = "0" });
            evRow.Children.Add(evText);

            var expandIndicator = new TextBlock { Margin = new Thickness(7, 0, 0, 0), FontSize = 12, Opacity = 0.5 };
            // The binding source is the expandable section, not the data context, so the indicator
            // follows whether that section is currently shown.
            expandIndicator.BindClass("expanded", new Binding("IsVisible") { Source = expandedContent }, null);
            expandIndicator.Bind(Visual.IsVisibleProperty, new Binding("CanExpand"));
            // The base style writes " ▲" and the nested style overrides it with " ▼" while the
            // "expanded" class is present. The indicator is only visible when CanExpand is true.
            expandIndicator.Styles.Add(new Style(x => x.OfType<TextBlock>())
            {
                Setters = { new Setter(TextBlock.TextProperty, " ▲") },
                Children =
                {
                    new Style(x => x.Nesting().Class("expanded"))
                    {
                        Setters = { new Setter(TextBlock.TextProperty, " ▼") }
                    }
                }
            });
            evRow.Children.Add(expandIndicator);
            evColumn.Children.Add(evRow);
            actionGrid.Children.Add(evColumn);

            dataStack.Children.Add(actionGrid);

            cardContent.Children.Add(dataStack);
            cardContent.Children.Add(expandedContent);
            card.Child = cardContent;
            root.Children.Add(card);

            // The -8 bottom margin is half of the 16-pixel height, so the arrow straddles the
            // card's bottom border.
            var arrow = new SvgControl(serviceProvider)
            {
                Path = "/Assets/Icons/Arrow.svg",
                Height = 16,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Bottom,
                Margin = new Thickness(0, 0, 0, -8)
            };
            arrow.Bind(Visual.IsVisibleProperty, new Binding("CanExpand"));
            arrow.BindClass("expanded", new Binding("IsVisible") { Source = expandedContent }, null);
            // The transition lives in the unconditional style, so a RenderTransform change
            // animates over 250 ms in both directions, when the class is added and when it is
            // removed.
            arrow.Styles.Add(new Style(x => x.OfType<SvgControl>())
            {
                Setters =
                {
                    new Setter(Animatable.TransitionsProperty, new Transitions
                    {
                        new TransformOperationsTransition
                        {
                            Property = Visual.RenderTransformProperty,
                            Duration = TimeSpan.FromMilliseconds(250)
                        }
                    })
                }
            });
            // While the section is shown, the arrow is turned 180 degrees. Once the class is
            // removed, it rotates back to no transform.
            arrow.Styles.Add(new Style(x => x.OfType<SvgControl>().Class("expanded"))
            {
                Setters = { new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("rotate(-180deg)")) }
            });
            root.Children.Add(arrow);

            return root;
        }

        /// <summary>
        /// Creates a small, centred, dimmed label used as the heading of each column.
        /// </summary>
        private static TextBlock CreateCaption(string text) =>
            new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                FontSize = 12,
                Opacity = 0.7,
                Text = text
            };
    }
}
