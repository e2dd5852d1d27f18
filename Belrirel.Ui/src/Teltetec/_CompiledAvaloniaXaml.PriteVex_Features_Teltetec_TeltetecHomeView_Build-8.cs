/*
 * Builds one accordion entry for a single decision in code. The header holds a rating chip and a
 * "Hand N" title, and the body holds a decision review, three arrow links and an upgrade prompt.
 * Bindings use one of two sources: the entry's own DataContext (a TeltetecDecisionViewModel), or
 * the element named "root", whose DataContext is cast to TeltetecHomeViewModel. The shared context
 * keeps a parent stack; each element is pushed before its bindings and resources are resolved and
 * popped afterwards, so pushes and pops must balance. IsLocked on the home view model decides
 * whether the action links or the upgrade prompt are shown.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Teltetec {
    public partial class TeltetecHomeView : UserControl
    {
        private partial class bbt
        {
            /// <summary>
            /// Takes the service provider it is called with, assembles the element tree, and
            /// returns the accordion as the finished entry.
            /// </summary>
            public static object Build_8(global::System.IServiceProvider prov)
            {
                // The context is also the IServiceProvider passed to every markup extension below,
                // so the parent stack and target property it holds are what those extensions see.
                var context = CreateContext(prov);
                var provider = (IServiceProvider)context;

                // Each descriptor has a getter and a null setter, so these bindings only read from
                // their source. The cast in each getter throws if the source object is not the
                // view model type named there.
                var isLocked = new ClrPropertyInfo(nameof(TeltetecHomeViewModel.IsLocked), o => ((TeltetecHomeViewModel)o).IsLocked, null, typeof(bool));
                var toggleTellMeWhy = new ClrPropertyInfo(nameof(TeltetecHomeViewModel.ToggleTellMeWhyCommand), o => ((TeltetecHomeViewModel)o).ToggleTellMeWhyCommand, null, typeof(ICommand));
                var toggleStudyInSim = new ClrPropertyInfo(nameof(TeltetecHomeViewModel.ToggleStudyInSimCommand), o => ((TeltetecHomeViewModel)o).ToggleStudyInSimCommand, null, typeof(ICommand));
                var toggleReplay = new ClrPropertyInfo(nameof(TeltetecHomeViewModel.ToggleReplayCommand), o => ((TeltetecHomeViewModel)o).ToggleReplayCommand, null, typeof(ICommand));
                var openPlans = new ClrPropertyInfo(nameof(TeltetecHomeViewModel.OpenPlansCommand), o => ((TeltetecHomeViewModel)o).OpenPlansCommand, null, typeof(ICommand));
                var handNo = new ClrPropertyInfo(nameof(TeltetecDecisionViewModel.HandNo), o => ((TeltetecDecisionViewModel)o).HandNo, null, typeof(int));
                var replayAvailable = new ClrPropertyInfo(nameof(TeltetecDecisionViewModel.ReplayAvailable), o => ((TeltetecDecisionViewModel)o).ReplayAvailable, null, typeof(bool));
                var rating = new ClrPropertyInfo(nameof(TeltetecDecisionViewModel.Rating), o => ((TeltetecDecisionViewModel)o).Rating, null, typeof(global::Belrirel.Core.Scoring.DecisionRating?));
                var score = new ClrPropertyInfo(nameof(TeltetecDecisionViewModel.Score), o => ((TeltetecDecisionViewModel)o).Score, null, typeof(double?));

                // The path has no explicit source, so it resolves against the target's own
                // DataContext. The INPC accessor re-reads the value whenever the decision raises
                // PropertyChanged.
                CompiledBindingPathBuilder FromDecision(IPropertyInfo property) =>
                    new CompiledBindingPathBuilder()
                        .Property(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor);

                // Walks from the element named "root" in the name scope, through its DataContext
                // cast to the home view model, to the requested property. This lets controls
                // inside a per-decision entry reach page-level state and commands.
                CompiledBindingPathBuilder FromRoot(IPropertyInfo property, bool negate = false)
                {
                    var builder = new CompiledBindingPathBuilder();
                    // Not goes at the front of the path and inverts the final bool, so IsLocked
                    // true yields false for IsVisible.
                    if (negate)
                        builder = builder.Not();
                    return builder
                        .ElementName(context.AvaloniaNameScope, "root")
                        .Property((IPropertyInfo)StyledElement.DataContextProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                        .TypeCast<TeltetecHomeViewModel>()
                        .Property(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor);
                }

                void Bind(AvaloniaObject target, AvaloniaProperty property, CompiledBindingPathBuilder path, string? stringFormat = null)
                {
                    // With a format such as "Hand {0}" and a HandNo of 3, the bound text becomes
                    // "Hand 3".
                    var extension = new CompiledBindingExtension(path.Build());
                    if (stringFormat != null)
                        extension.StringFormat = stringFormat;
                    // The target property is set only while ProvideValue runs, so the extension
                    // knows what it is binding to. It is reset straight after so later extension
                    // calls do not see a stale target.
                    context.ProvideTargetProperty = property;
                    var binding = extension.ProvideValue(provider);
                    context.ProvideTargetProperty = null;
                    target.Bind(property, binding);
                }

                void SetStaticResource(AvaloniaObject target, AvaloniaProperty property, string key)
                {
                    context.ProvideTargetProperty = property;
                    // The resource is looked up once at build time. The result can still be a
                    // binding, so the code binds in that case and otherwise assigns the value
                    // directly.
                    var value = new StaticResourceExtension(key).ProvideValue(provider);
                    context.ProvideTargetProperty = null;
                    if (value is BindingBase binding)
                        target.Bind(property, binding);
                    else
                        target.SetValue(property, value);
                }

                // Unlike SetStaticResource, this always binds, so the property follows later
                // changes to the resource, for example a theme switch.
                void BindDynamicResource(AvaloniaObject target, AvaloniaProperty property, string key)
                {
                    context.ProvideTargetProperty = property;
                    var binding = new DynamicResourceExtension(key).ProvideValue(provider);
                    context.ProvideTargetProperty = null;
                    target.Bind(property, binding);
                }

                // The command comes from the home view model, and the command parameter is the
                // decision's HandNo, so one shared command knows which hand was clicked. When a
                // visibility property is given, it must be a bool on the decision that shows or
                // hides the button.
                void AddArrowButton(Panel parent, IPropertyInfo command, string text, IPropertyInfo? visibility = null)
                {
                    var button = new BorderlessButton
                    {
                        Padding = new Thickness(0, 8, 0, 8),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        HorizontalContentAlignment = HorizontalAlignment.Left,
                    };
                    parent.Children.Add(button);
                    // Three levels are pushed here (button, dock, arrow). The arrow is popped on
                    // its own, and the last two pops close the dock and the button.
                    context.PushParent(button);
                    button.Classes.Add("s");
                    Bind(button, Button.CommandProperty, FromRoot(command));
                    Bind(button, Button.CommandParameterProperty, FromDecision(handNo));
                    if (visibility != null)
                        Bind(button, Visual.IsVisibleProperty, FromDecision(visibility));

                    var dock = new DockPanel();
                    button.Content = dock;
                    context.PushParent(dock);

                    var arrow = new SingleToneSvg(provider);
                    dock.Children.Add(arrow);
                    context.PushParent(arrow);
                    arrow.Width = 12d;
                    arrow.Height = 12d;
                    arrow.VerticalAlignment = VerticalAlignment.Center;
                    // The arrow is docked right and added first. The TextBlock added last takes
                    // the remaining space, because DockPanel fills with its last child by default.
                    DockPanel.SetDock(arrow, Dock.Right);
                    arrow.Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrow-head-right.svg";
                    BindDynamicResource(arrow, SingleToneSvg.StrokeProperty, "BrushPurple100");
                    context.PopParent();

                    dock.Children.Add(new TextBlock { Text = text });
                    context.PopParent();
                    context.PopParent();
                }

                var accordion = new Accordion();
                // Records the accordion as the root object of the tree being built, before any
                // child is created.
                context.IntermediateRoot = accordion;
                context.PushParent(accordion);

                var header = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Spacing = 8d,
                };
                accordion.Header = header;
                context.PushParent(header);

                var chip = new TeltetecChip
                {
                    Width = 20d,
                    Height = 20d,
                };
                header.Children.Add(chip);
                context.PushParent(chip);
                // Rating and Score are both nullable, so the chip receives null when a decision
                // has no rating or score yet.
                Bind(chip, TeltetecChip.RatingProperty, FromDecision(rating));
                Bind(chip, TeltetecChip.ScoreProperty, FromDecision(score));
                context.PopParent();

                var handTitle = new TextBlock();
                header.Children.Add(handTitle);
                context.PushParent(handTitle);
                handTitle.Classes.Add("h5");
                SetStaticResource(handTitle, TextBlock.ForegroundProperty, "BrushGreyscale050");
                Bind(handTitle, TextBlock.TextProperty, FromDecision(handNo), "Hand {0}");
                context.PopParent();
                // This second pop closes the header. Only the accordion stays on the stack before
                // the body is added.
                context.PopParent();

                var content = new StackPanel
                {
                    Spacing = 0d,
                };
                accordion.Content = content;
                context.PushParent(content);

                content.Children.Add(new Divider
                {
                    Margin = new Thickness(0, 0, 0, 16),
                    Classes = { "accordion-divider" },
                });

                var review = new TeltetecDecisionReview();
                content.Children.Add(review);
                context.PushParent(review);
                // The review receives the page-level lock flag, not one from the decision, so
                // every entry locks and unlocks together.
                Bind(review, TeltetecDecisionReview.IsLockedProperty, FromRoot(isLocked));
                context.PopParent();

                var actionsDivider = new Divider
                {
                    Margin = new Thickness(0, 16, 0, 16),
                };
                content.Children.Add(actionsDivider);
                context.PushParent(actionsDivider);
                actionsDivider.Classes.Add("accordion-divider");
                // The divider and the actions panel bind to the negated IsLocked, and the upgrade
                // panel binds to IsLocked itself. Exactly one of the two areas is visible at a
                // time.
                Bind(actionsDivider, Visual.IsVisibleProperty, FromRoot(isLocked, negate: true));
                context.PopParent();

                var actions = new StackPanel();
                content.Children.Add(actions);
                context.PushParent(actions);
                Bind(actions, Visual.IsVisibleProperty, FromRoot(isLocked, negate: true));
                AddArrowButton(actions, toggleTellMeWhy, "Tell Me Why");
                AddArrowButton(actions, toggleStudyInSim, "Study In Sim Browser");
                // Only the replay link is gated per decision: it appears when ReplayAvailable is
                // true and the page is unlocked.
                AddArrowButton(actions, toggleReplay, "Replay Hand", replayAvailable);
                context.PopParent();

                var upgrade = new StackPanel
                {
                    Margin = new Thickness(0, 16, 0, 0),
                };
                content.Children.Add(upgrade);
                context.PushParent(upgrade);
                Bind(upgrade, Visual.IsVisibleProperty, FromRoot(isLocked));
                upgrade.Spacing = 16d;

                var upgradeButton = new SolidButton
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                };
                upgrade.Children.Add(upgradeButton);
                context.PushParent(upgradeButton);
                upgradeButton.Classes.Add("primary");
                upgradeButton.Classes.Add("m");
                // Unlike the arrow links, this command gets no parameter, because opening plans
                // does not depend on which hand is shown.
                Bind(upgradeButton, Button.CommandProperty, FromRoot(openPlans));
                upgradeButton.Content = "Upgrade to PRO";
                context.PopParent();

                var upgradeNote = new TextBlock();
                upgrade.Children.Add(upgradeNote);
                context.PushParent(upgradeNote);
                upgradeNote.Classes.Add("label-xs");
                SetStaticResource(upgradeNote, TextBlock.ForegroundProperty, "BrushGreyscale400");
                upgradeNote.Text = "Free users see their own answers.\nThe correct plays and explanations stay on PRO.";
                upgradeNote.TextAlignment = TextAlignment.Center;
                upgradeNote.TextWrapping = TextWrapping.Wrap;
                context.PopParent();
                // Closes the upgrade panel. The next two pops close the body and then the
                // accordion, leaving the parent stack as it was on entry.
                context.PopParent();

                context.PopParent();
                context.PopParent();
                return accordion;
            }
        }
    }
}
