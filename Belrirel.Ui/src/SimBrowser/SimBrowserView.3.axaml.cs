/*
 * Builds the Avalonia tree for a re-solve screen in code: one BetSizingWizard and two alternative
 * layouts, a narrow dock and a large grid, each with its own next-card selector and a named, empty
 * Decorator host. The wizard is added once to the root panel and bound through Transporter
 * properties to both hosts and to the current responsive size. The IsLargeSize and IsNotLargeSize
 * extensions switch which layout is visible. The other bindings are paths on the inherited
 * DataContext, so the wizard and both selectors read the same properties.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.AvaloniaTheme.Responsive;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserView : UserControl
{
    /// <summary>Initialises a new instance of the <see cref="SimBrowserView"/> class.</summary>
    public SimBrowserView()
    {
        InitializeComponent();
    }

    private partial class na
    {
        public static object Build_7(IServiceProvider serviceProvider)
        {
            // Uses the provider's name scope when there is one, or a new NameScope otherwise, so
            // the Register calls below and the ElementName bindings still share a single scope.
            var nameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope ?? new NameScope();

            var root = new Panel
            {
                Margin = new Thickness(20, 40, 0, 20),
            };

            // Created once, not per layout. Its Transporter bindings receive the full and narrow
            // hosts by name, and the Medium and Small sizes both point at the narrow host, so only
            // the large size uses the grid's host.
            var betSizingWizard = new BetSizingWizard
            {
                SaveButtonContent = "RUN RE-SOLVE",
            };
            betSizingWizard.Bind(Transporter.LargeProperty, ElementBinding(nameScope, "FullBetSizingWizardHost"));
            betSizingWizard.Bind(Transporter.MediumProperty, ElementBinding(nameScope, "NarrowBetSizingWizardHost"));
            // Size is read from ResponsiveSizing.SizeProperty on the element registered as root in
            // the name scope, not from the local root variable.
            betSizingWizard.Bind(Transporter.SizeProperty, new CompiledBinding(new CompiledBindingPathBuilder()
                .ElementName(nameScope, "root")
                .Property(ResponsiveSizing.SizeProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                .Build()));
            betSizingWizard.Bind(Transporter.SmallProperty, ElementBinding(nameScope, "NarrowBetSizingWizardHost"));
            // These are plain DataContext paths. The relabelled save button runs RunResolveCommand
            // and is enabled by IsResolveEnabled.
            betSizingWizard.Bind(BetSizingWizard.ConfigurationProperty, new Binding("OnDemandSolveConfig"));
            betSizingWizard.Bind(BetSizingWizard.IpNameProperty, new Binding("IpName"));
            betSizingWizard.Bind(BetSizingWizard.IsSaveEnabledProperty, new Binding("IsResolveEnabled"));
            betSizingWizard.Bind(BetSizingWizard.IsShowingTurnProperty, new Binding("IsShowingTurn"));
            betSizingWizard.Bind(BetSizingWizard.OopNameProperty, new Binding("OopName"));
            betSizingWizard.Bind(BetSizingWizard.SaveCommandProperty, new Binding("RunResolveCommand"));
            root.Children.Add(betSizingWizard);

            // Narrow layout: card selection above, bet sizing wizard below.
            var narrowLayout = new DockPanel
            {
                MaxWidth = 800,
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            // Shown only when the size is not large; the grid below uses the opposite extension.
            narrowLayout.Bind(Visual.IsVisibleProperty, new IsNotLargeSizeExtension().ProvideValue(serviceProvider));

            // Each layout gets its own selector from CreateNextCardSelector, because one control
            // instance can't have two parents.
            var narrowSelector = CreateNextCardSelector();
            narrowSelector.Margin = new Thickness(0, 0, 20, 16);
            narrowSelector.HorizontalAlignment = HorizontalAlignment.Center;
            DockPanel.SetDock(narrowSelector, Dock.Top);
            narrowLayout.Children.Add(narrowSelector);

            var narrowHost = new Decorator
            {
                Name = "NarrowBetSizingWizardHost",
            };
            // Registered under the name that the Medium and Small bindings look up, so those
            // bindings can find this decorator.
            nameScope.Register("NarrowBetSizingWizardHost", narrowHost);
            narrowLayout.Children.Add(narrowHost);
            root.Children.Add(narrowLayout);

            // Large layout: card selection and bet sizing wizard side by side.
            var largeLayout = new Grid
            {
                Margin = new Thickness(0, 0, 20, 0),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Top,
            };
            // Three columns: the selector sized to its content in column 0, a fixed 32-pixel gap
            // in column 1, and the wizard host in column 2.
            largeLayout.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            largeLayout.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(32, GridUnitType.Pixel)));
            largeLayout.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            largeLayout.Bind(Visual.IsVisibleProperty, new IsLargeSizeExtension().ProvideValue(serviceProvider));

            var largeSelector = CreateNextCardSelector();
            Grid.SetColumn(largeSelector, 0);
            largeSelector.HorizontalAlignment = HorizontalAlignment.Center;
            largeSelector.VerticalAlignment = VerticalAlignment.Top;
            largeLayout.Children.Add(largeSelector);

            var fullHost = new Decorator
            {
                Name = "FullBetSizingWizardHost",
            };
            nameScope.Register("FullBetSizingWizardHost", fullHost);
            Grid.SetColumn(fullHost, 2);
            largeLayout.Children.Add(fullHost);
            root.Children.Add(largeLayout);

            return root;
        }

        /// <summary>
        /// The binding's value is the element registered under elementName in nameScope itself,
        /// with no property path after it.
        /// </summary>
        private static CompiledBinding ElementBinding(INameScope nameScope, string elementName) =>
            new CompiledBinding(new CompiledBindingPathBuilder().ElementName(nameScope, elementName).Build());

        private static StackPanel CreateNextCardSelector()
        {
            var heading = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                FontFamily = GlobalFonts.Montserrat,
                FontSize = 11,
                FontWeight = FontWeight.Bold,
                LetterSpacing = 1.5,
                Text = "SELECT NEXT CARD",
            };
            // The foreground follows the BrushGreyscale400 resource through an observable, so a
            // later change to that resource recolours the heading.
            heading.Bind(TextBlock.ForegroundProperty, heading.GetResourceObservable("BrushGreyscale400"));

            var boardDisplay = new BoardDisplay();
            boardDisplay.Bind(BoardDisplay.BoardCardsProperty, new Binding("BoardCards"));
            boardDisplay.Bind(BoardDisplay.ModeProperty, new Binding("BoardDisplayMode"));
            boardDisplay.Bind(BoardDisplay.RandomClickedCommandProperty, new Binding("RandomCardCommand"));

            var cardPicker = new CardPicker();
            cardPicker.Bind(CardPicker.DeadCardsProperty, new Binding("DeadCards"));
            // TwoWay, so a card chosen in the picker is written back to SelectedCard as well as
            // read from it.
            cardPicker.Bind(CardPicker.SelectedCardProperty, new Binding("SelectedCard", BindingMode.TwoWay));

            // Stacks the heading, the board and the picker in that order, 10 pixels apart.
            var selector = new StackPanel
            {
                Spacing = 10,
            };
            selector.Children.Add(heading);
            selector.Children.Add(boardDisplay);
            selector.Children.Add(cardPicker);
            return selector;
        }
    }
}
