/*
 * Builds a scrolling hand-details panel entirely in code, without markup. Build_10 lays out a
 * three-column grid: the left column stacks a header, a divider, a decision review and a note, a
 * 24-pixel gap follows, and two cards share the right column. One card lists actions and the other
 * offers an upgrade. Which card shows, and whether the review and note are locked, all follow one
 * flag, DataContext.HandDetailsLocked, read from the element named "root" through the name scope
 * taken from the service provider. Helper methods create the repeated buttons and feature lines,
 * the root-targeted bindings and the theme brushes.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Teltetec
{
    public partial class TeltetecHomeView
    {
        private static partial class TemplateBuilders
        {
            /// <summary>
            /// Asset URIs given to SingleToneSvg.Path for the action arrow, the feature checkmark
            /// and the lock badge.
            /// </summary>
            private const string ArrowIconPath = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrow-head-right.svg";
            private const string CheckIconPath = "avares://Belrirel.AvaloniaTheme/Assets/Icons/check-circle.svg";
            private const string LockIconPath = "avares://Belrirel.AvaloniaTheme/Assets/Icons/lock.svg";

            /// <summary>
            /// Returns a new ScrollViewer on each call. The service provider may be null; then no
            /// name scope is found, and the root bindings carry no NameScope.
            /// </summary>
            public static object Build_10(IServiceProvider serviceProvider)
            {
                // ElementName "root" in every root binding is resolved in this scope. If the
                // provider has no INameScope, the as-cast yields null rather than throwing.
                var nameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope;

                var header = new TextBlock
                {
                    Foreground = FindBrush("BrushGreyscale050"),
                    Text = "Hand details"
                };
                header.Classes.Add("h4");

                var divider = new Divider
                {
                    Margin = new Thickness(0, 16),
                    Foreground = FindBrush("BrushGreyscale700")
                };
                divider.Classes.Add("horizontal");

                var review = new TeltetecDecisionReview();
                // The review locks on the same flag that shows the note below and the upgrade
                // card, so all three change together.
                review.Bind(TeltetecDecisionReview.IsLockedProperty, CreateRootBinding("DataContext.HandDetailsLocked", nameScope));

                var lockedNote = new TextBlock
                {
                    Margin = new Thickness(0, 12, 0, 0),
                    Foreground = FindBrush("BrushGreyscale400"),
                    Text = "Free users see their own answers. The correct plays and explanations stay on PRO.",
                    TextWrapping = TextWrapping.Wrap
                };
                lockedNote.Classes.Add("body-small");
                lockedNote.Bind(Visual.IsVisibleProperty, CreateRootBinding("DataContext.HandDetailsLocked", nameScope));

                var details = new StackPanel { Spacing = 12 };
                details.Children.Add(header);
                details.Children.Add(divider);
                details.Children.Add(review);
                details.Children.Add(lockedNote);

                // The command comes from the root's DataContext, but visibility binds HasIdentity
                // on the template's own DataContext. This button therefore hides per item, while
                // the other two actions always show inside the card.
                var tellMeWhyButton = CreateActionButton("DataContext.RandomSimulatorSetup", "Tell Me Why", nameScope, serviceProvider);
                tellMeWhyButton.Bind(Visual.IsVisibleProperty, new Binding("HasIdentity"));

                var actions = new StackPanel();
                actions.Children.Add(tellMeWhyButton);
                actions.Children.Add(CreateActionButton("DataContext.BrowserStudySetup", "Study In Sim Browser", nameScope, serviceProvider));
                actions.Children.Add(CreateActionButton("DataContext.RequestedHandDetails", "Replay Hand", nameScope, serviceProvider));

                var actionsBorder = new Border
                {
                    MaxWidth = 300,
                    Padding = new Thickness(24, 16),
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Top,
                    Background = FindBrush("BrushGreyscale800"),
                    CornerRadius = new CornerRadius(16),
                    Child = actions
                };
                // The actions card and the upgrade card sit in the same cell. Their visibility
                // uses the flag and its negation ("!" in the path), so when the flag is a bool,
                // just one of them shows.
                Grid.SetColumn(actionsBorder, 2);
                actionsBorder.Bind(Visual.IsVisibleProperty, CreateRootBinding("!DataContext.HandDetailsLocked", nameScope));

                var lockIcon = new SingleToneSvg(serviceProvider)
                {
                    Width = 16,
                    Height = 16,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Path = LockIconPath
                };
                // The stroke is fixed from the brush found now. The arrow in CreateActionButton
                // instead follows resource changes through an observable.
                lockIcon.SetValue(SingleToneSvg.StrokeProperty, FindBrush("BrushPurple100"));

                var lockBadge = new Border
                {
                    Width = 40,
                    Height = 40,
                    Background = FindBrush("BrushPurple800"),
                    BorderBrush = FindBrush("BrushPurple400"),
                    BorderThickness = new Thickness(2),
                    CornerRadius = new CornerRadius(12),
                    Child = lockIcon
                };

                var reviewTitle = new TextBlock
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    Foreground = FindBrush("BrushGreyscale050"),
                    Text = "See the full review"
                };
                reviewTitle.Classes.Add("h5");

                var titleRow = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 10 };
                titleRow.Children.Add(lockBadge);
                titleRow.Children.Add(reviewTitle);

                var features = new StackPanel { Spacing = 9 };
                features.Children.Add(CreateFeatureLine("The correct play for every hand", serviceProvider));
                features.Children.Add(CreateFeatureLine("Your cards and the board", serviceProvider));
                features.Children.Add(CreateFeatureLine("Why each play is correct", serviceProvider));

                var upgradeButton = new SolidButton
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Content = "Upgrade to PRO"
                };
                upgradeButton.Classes.Add("primary");
                upgradeButton.Classes.Add("l");
                // The upgrade command binds to the root's DataContext with no CommandParameter,
                // unlike the action buttons, which pass the item's Id.
                upgradeButton.Bind(Button.CommandProperty, CreateRootBinding("DataContext.UpgradeToProDecision", nameScope));

                var upgradeContent = new StackPanel { Spacing = 16 };
                upgradeContent.Children.Add(titleRow);
                upgradeContent.Children.Add(features);
                upgradeContent.Children.Add(upgradeButton);

                var upgradeBorder = new Border
                {
                    Padding = new Thickness(24),
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Top,
                    Background = FindBrush("BrushGreyscale800"),
                    CornerRadius = new CornerRadius(16),
                    Child = upgradeContent
                };
                Grid.SetColumn(upgradeBorder, 2);
                upgradeBorder.Bind(Visual.IsVisibleProperty, CreateRootBinding("DataContext.HandDetailsLocked", nameScope));

                var grid = new Grid();
                // Star columns share the width left after the 24-pixel gap in a 60 to 40 ratio.
                // For example, 1024 pixels leaves 1000, so the columns get 600 and 400.
                grid.ColumnDefinitions = new ColumnDefinitions
                {
                    new ColumnDefinition(new GridLength(60, GridUnitType.Star)),
                    new ColumnDefinition(new GridLength(24, GridUnitType.Pixel)),
                    new ColumnDefinition(new GridLength(40, GridUnitType.Star))
                };
                // details sets no column, so it lands in column 0. Both cards were put in column
                // 2.
                grid.Children.Add(details);
                grid.Children.Add(actionsBorder);
                grid.Children.Add(upgradeBorder);

                var content = new StackPanel();
                content.Children.Add(grid);

                return new ScrollViewer
                {
                    Margin = new Thickness(0, 46, 0, 0),
                    Content = content
                };
            }

            /// <summary>
            /// Binds the command through commandPath on the root element and the parameter to the
            /// item's Id. Both bindings resolve only once the button sits in a tree with that data.
            /// </summary>
            private static BorderlessButton CreateActionButton(string commandPath, string text, INameScope? nameScope, IServiceProvider serviceProvider)
            {
                var button = new BorderlessButton
                {
                    Padding = new Thickness(0, 8),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    HorizontalContentAlignment = HorizontalAlignment.Stretch
                };
                button.Classes.Add("l");
                button.Bind(Button.CommandProperty, CreateRootBinding(commandPath, nameScope));
                button.Bind(Button.CommandParameterProperty, new Binding("Id"));

                var arrow = new SingleToneSvg(serviceProvider)
                {
                    Width = 12,
                    Height = 12,
                    VerticalAlignment = VerticalAlignment.Center,
                    Path = ArrowIconPath
                };
                // The arrow is docked right and added first. The text, added last, fills the
                // remaining width, because a DockPanel fills with its last child by default.
                DockPanel.SetDock(arrow, Dock.Right);
                // A resource observable rebinds the stroke whenever the "BrushPurple100" resource
                // visible to the arrow changes, such as on a theme switch.
                arrow.Bind(SingleToneSvg.StrokeProperty, arrow.GetResourceObservable("BrushPurple100"));

                var panel = new DockPanel { HorizontalSpacing = 16 };
                panel.Children.Add(arrow);
                panel.Children.Add(new TextBlock { Text = text });

                button.Content = panel;
                return button;
            }

            /// <summary>
            /// The check icon is placed inline inside the text, so wrapped lines of the feature
            /// text flow after it instead of forming a separate column. The 9-pixel right margin
            /// keeps the icon and the words apart.
            /// </summary>
            private static TextBlock CreateFeatureLine(string text, IServiceProvider serviceProvider)
            {
                var line = new TextBlock
                {
                    Foreground = FindBrush("BrushGreyscale100"),
                    TextWrapping = TextWrapping.Wrap
                };
                line.Classes.Add("body-small");

                var check = new SingleToneSvg(serviceProvider)
                {
                    Width = 16,
                    Height = 16,
                    Margin = new Thickness(0, 0, 9, 0),
                    Path = CheckIconPath
                };
                check.SetValue(SingleToneSvg.StrokeProperty, FindBrush("BrushGreen400"));

                // The null-forgiving operator asserts that a new TextBlock has an Inlines
                // collection. The icon goes first so it leads the line.
                line.Inlines!.Add(new InlineUIContainer
                {
                    BaselineAlignment = BaselineAlignment.Center,
                    Child = check
                });
                line.Inlines.Add(new Run { Text = text });
                return line;
            }

            /// <summary>
            /// The name scope is held through a WeakReference, so the binding does not keep the
            /// scope alive by itself. A null scope leaves NameScope null, and the lookup of "root"
            /// then relies on the binding's default resolution.
            /// </summary>
            private static Binding CreateRootBinding(string path, INameScope? nameScope)
            {
                return new Binding(path)
                {
                    ElementName = "root",
                    NameScope = nameScope == null ? null : new WeakReference<INameScope?>(nameScope)
                };
            }

            /// <summary>
            /// Looks the key up once, in the application's current theme variant. The result is
            /// assigned directly and does not update if the theme later changes.
            /// </summary>
            private static IBrush? FindBrush(string key)
            {
                var application = Application.Current;
                if (application != null && application.TryFindResource(key, application.ActualThemeVariant, out var value))
                {
                    // Returns null when no application exists, the key is missing, or the resource
                    // is not an IBrush. The control then gets a null brush rather than an
                    // exception.
                    return value as IBrush;
                }

                return null;
            }
        }
    }
}
