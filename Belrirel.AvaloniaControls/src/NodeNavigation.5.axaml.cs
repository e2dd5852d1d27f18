/*
 * Builds one clickable node card each time Build_6 runs: a borderless button whose content is a
 * bordered card. The card has a header row with a title, a gated element and a bet-size label, and
 * a body row with a spinner, a list of child nodes and a reset button. Most values come from
 * compiled bindings against a ParentNodeDisplay data context, but the button's command and the
 * reset command are read from the NodeNavigation found under the name "UserControl". The tree is
 * built top-down through one shared context: each element is pushed as the current parent while
 * its bindings and resources are resolved, popped afterwards, and its initialization is ended only
 * once its children are in place. Two parts, the gate's content and the child list's items panel,
 * are handed off as factories to Build_7 and Build_8, so they are built later rather than during
 * this call.
 */
namespace Belrirel.AvaloniaControls
{
    public partial class NodeNavigation : global::Avalonia.Controls.UserControl
    {
        private partial class cb
        {
            /// <summary>
            /// Returns the finished tree as object. The method is unsafe because it takes the
            /// addresses of Build_7 and Build_8 as function pointers for the deferred factories.
            /// </summary>
            public static unsafe object Build_6(global::System.IServiceProvider serviceProvider)
            {
                // The context holds the name scope, the parent stack and the target-property slot.
                // Every step below shares it, and the deferred factories for Build_7 and Build_8
                // capture it.
                var context = CreateContext(serviceProvider);

                // Each binding extension is resolved through this helper. It sets the target
                // property just for the ProvideValue call and clears it afterwards, so no later
                // lookup sees a target meant for another property.
                global::Avalonia.Data.CompiledBinding ProvideBinding(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension extension, object targetProperty)
                {
                    context.ProvideTargetProperty = targetProperty;
                    var binding = extension.ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    return binding;
                }

                // The root is stored on the context before any child exists, so lookups made while
                // building the children can reach it.
                context.IntermediateRoot = new global::Belrirel.AvaloniaTheme.ClearButton();
                var root = context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)root).BeginInit();
                var nodeButton = (global::Belrirel.AvaloniaTheme.ClearButton)root;
                // The button is pushed first and popped last, at 232, so every extension below
                // resolves with the button at the bottom of the parent stack.
                context.PushParent(nodeButton);
                // Zero padding and stretched vertical alignment let the card fill the whole button
                // instead of sitting inside a padded area.
                nodeButton.Padding = new global::Avalonia.Thickness(0d, 0d, 0d, 0d);
                nodeButton.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Stretch;
                nodeButton.VerticalContentAlignment = global::Avalonia.Layout.VerticalAlignment.Stretch;

                // The command path starts at the element named "UserControl", reads its Model
                // Avalonia property and then a change-notifying property of that model. The
                // command therefore follows the control's model rather than the item, and it
                // updates when either link changes.
                var nodeCommand = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().ElementName(context.AvaloniaNameScope, "UserControl").Property((global::Avalonia.Data.Core.IPropertyInfo)global::Belrirel.AvaloniaControls.NodeNavigation.ModelProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Property(global::CompiledAvaloniaXaml.XamlIlHelpers.clf(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                nodeButton.Bind(global::Avalonia.Controls.Button.CommandProperty, ProvideBinding(nodeCommand, global::Avalonia.Controls.Button.CommandProperty));

                // An extension with no path resolves to the data context itself, so the
                // ParentNodeDisplay behind this card is what the command receives as its
                // parameter.
                var nodeCommandParameter = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension();
                global::CompiledAvaloniaXaml.XamlDynamicSetters.dbn(nodeButton, ProvideBinding(nodeCommandParameter, (global::Avalonia.StyledProperty<object>)global::Avalonia.Controls.Button.CommandParameterProperty));

                var card = new global::Avalonia.Controls.Border();
                ((global::System.ComponentModel.ISupportInitialize)card).BeginInit();
                nodeButton.Content = card;
                context.PushParent(card);
                // The 2-unit border is always present and the style below only swaps its brush, so
                // turning the active-parent class on or off recolors the edge without shifting the
                // layout.
                card.BorderThickness = new global::Avalonia.Thickness(2d, 2d, 2d, 2d);
                card.Classes.Add("card");

                // The active-parent, card-lined and dp2 classes are each bound through an
                // identical cli() path call on ParentNodeDisplay. Each class is added while its
                // bound value is true and removed while it is false. Because classes are not an
                // Avalonia property, the target is passed as a "class:" string.
                var activeParent = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property<global::Belrirel.AvaloniaControls.ParentNodeDisplay, bool>(global::CompiledAvaloniaXaml.XamlIlHelpers.cli(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor, false).Build());
                global::Avalonia.StyledElementExtensions.BindClass(card, "active-parent", ProvideBinding(activeParent, "class:active-parent"), null);

                var cardLined = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property<global::Belrirel.AvaloniaControls.ParentNodeDisplay, bool>(global::CompiledAvaloniaXaml.XamlIlHelpers.cli(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor, false).Build());
                global::Avalonia.StyledElementExtensions.BindClass(card, "card-lined", ProvideBinding(cardLined, "class:card-lined"), null);

                var dp2 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property<global::Belrirel.AvaloniaControls.ParentNodeDisplay, bool>(global::CompiledAvaloniaXaml.XamlIlHelpers.cli(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor, false).Build());
                global::Avalonia.StyledElementExtensions.BindClass(card, "dp2", ProvideBinding(dp2, "class:dp2"), null);

                // This style lives in the card's own Styles, so it matches only the card and any
                // Border inside it that carries the active-parent class.
                var activeParentStyle = new global::Avalonia.Styling.Style();
                context.PushParent(activeParentStyle);
                activeParentStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Border)), "active-parent");
                var borderBrushSetter = new global::Avalonia.Styling.Setter();
                context.PushParent(borderBrushSetter);
                borderBrushSetter.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                // A dynamic resource gives the setter a tracking value, so the border follows
                // later changes to the WarningBrush resource. The setter is the current parent
                // while the value is provided.
                var warningBrush = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"WarningBrush");
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ccw();
                var warningBrushValue = warningBrush.ProvideValue(context);
                context.ProvideTargetProperty = null;
                borderBrushSetter.Value = warningBrushValue;
                // The setter and then the style are popped before the style is attached, which
                // leaves the card back on top of the parent stack.
                context.PopParent();
                activeParentStyle.Add(borderBrushSetter);
                context.PopParent();
                card.Styles.Add(activeParentStyle);

                // Row 0 is Auto and takes the header's height; row 1 is Star and takes whatever
                // height remains.
                var layoutGrid = new global::Avalonia.Controls.Grid();
                ((global::System.ComponentModel.ISupportInitialize)layoutGrid).BeginInit();
                card.Child = layoutGrid;
                context.PushParent(layoutGrid);
                // A minimum width of 120 keeps the card from collapsing around a short title.
                layoutGrid.MinWidth = 120d;
                var rows = new global::Avalonia.Controls.RowDefinitions();
                rows.Capacity = 2;
                rows.Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto)));
                rows.Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(1d, global::Avalonia.Controls.GridUnitType.Star)));
                layoutGrid.RowDefinitions = rows;

                var headerGrid = new global::Avalonia.Controls.Grid();
                ((global::System.ComponentModel.ISupportInitialize)headerGrid).BeginInit();
                layoutGrid.Children.Add(headerGrid);
                context.PushParent(headerGrid);
                // The title panel sits in column 0 by default and the bet size sits in column 2.
                // The empty Star column absorbs the spare width, which pins the bet size to the
                // right edge: at width 300 with a 100-wide title and a 40-wide label, the middle
                // column gets 160.
                var columns = new global::Avalonia.Controls.ColumnDefinitions();
                columns.Capacity = 3;
                columns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto)));
                columns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1d, global::Avalonia.Controls.GridUnitType.Star)));
                columns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto)));
                headerGrid.ColumnDefinitions = columns;

                var titlePanel = new global::Avalonia.Controls.StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)titlePanel).BeginInit();
                headerGrid.Children.Add(titlePanel);
                context.PushParent(titlePanel);
                titlePanel.Orientation = global::Avalonia.Layout.Orientation.Horizontal;
                // Spacing 4 separates the title from the gate that follows it in the same
                // horizontal panel.
                titlePanel.Spacing = 4d;

                var titleText = new global::Avalonia.Controls.TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)titleText).BeginInit();
                titlePanel.Children.Add(titleText);
                context.PushParent(titleText);
                titleText.Margin = new global::Avalonia.Thickness(1d, 1d, 1d, 1d);
                titleText.Padding = new global::Avalonia.Thickness(5d, 5d, 5d, 5d);
                titleText.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left;
                titleText.FontSize = 12d;
                titleText.FontWeight = global::Avalonia.Media.FontWeight.Bold;
                // The title text is bound to a string property of ParentNodeDisplay. The 1-unit
                // margin plus the 5-unit padding place the text 6 units in from the card's inner
                // edge.
                var titleBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property<global::Belrirel.AvaloniaControls.ParentNodeDisplay, string>(global::CompiledAvaloniaXaml.XamlIlHelpers.clk(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor, false).Build());
                titleText.Bind(global::Avalonia.Controls.TextBlock.TextProperty, ProvideBinding(titleBinding, global::Avalonia.Controls.TextBlock.TextProperty));
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)titleText).EndInit();

                // The gate's visibility is bound to a ParentNodeDisplay flag. Its content is not
                // built here but supplied as a factory.
                var gate = new DeferredGate();
                ((global::System.ComponentModel.ISupportInitialize)gate).BeginInit();
                titlePanel.Children.Add(gate);
                context.PushParent(gate);
                var gateVisible = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property<global::Belrirel.AvaloniaControls.ParentNodeDisplay, bool>(global::CompiledAvaloniaXaml.XamlIlHelpers.cln(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor, false).Build());
                gate.Bind(global::Avalonia.Visual.IsVisibleProperty, ProvideBinding(gateVisible, global::Avalonia.Visual.IsVisibleProperty));
                // The factory wraps Build_7 together with this same context, so the content is
                // created only when the gate asks for it and is resolved against the same name
                // scope.
                gate.DeferredContent = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)&Build_7, context);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)gate).EndInit();
                // The title panel is popped and its initialization ended only after both the title
                // and the gate are its children.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)titlePanel).EndInit();

                var betSizeText = new global::Avalonia.Controls.TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)betSizeText).BeginInit();
                headerGrid.Children.Add(betSizeText);
                context.PushParent(betSizeText);
                // Column 2 is the trailing Auto column, so the label takes exactly its own width.
                global::Avalonia.Controls.Grid.SetColumn(betSizeText, 2);
                betSizeText.Margin = new global::Avalonia.Thickness(4d, 0d, 4d, 0d);
                betSizeText.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                betSizeText.FontSize = 12d;
                var betSizeVisible = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property<global::Belrirel.AvaloniaControls.ParentNodeDisplay, bool>(global::CompiledAvaloniaXaml.XamlIlHelpers.cly(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor, false).Build());
                betSizeText.Bind(global::Avalonia.Visual.IsVisibleProperty, ProvideBinding(betSizeVisible, global::Avalonia.Visual.IsVisibleProperty));
                // The bet size is a nullable double shown through a "{0}x" format; a value of 2.5
                // displays as "2.5x".
                var betSizeBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property<global::Belrirel.AvaloniaControls.ParentNodeDisplay, global::System.Nullable<double>>(global::CompiledAvaloniaXaml.XamlIlHelpers.cmb(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor, false).Build());
                betSizeBinding.StringFormat = "{0}x";
                betSizeText.Bind(global::Avalonia.Controls.TextBlock.TextProperty, ProvideBinding(betSizeBinding, global::Avalonia.Controls.TextBlock.TextProperty));
                global::Avalonia.Controls.ToolTip.SetTip(betSizeText, "Geometric bet size");
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)betSizeText).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)headerGrid).EndInit();

                // A Panel places all its children in the same area, so the spinner and the child
                // list overlap in row 1, and their visibility bindings decide what is seen.
                var childrenPanel = new global::Avalonia.Controls.Panel();
                ((global::System.ComponentModel.ISupportInitialize)childrenPanel).BeginInit();
                layoutGrid.Children.Add(childrenPanel);
                context.PushParent(childrenPanel);
                global::Avalonia.Controls.Grid.SetRow(childrenPanel, 1);

                var spinner = new Spinner();
                ((global::System.ComponentModel.ISupportInitialize)spinner).BeginInit();
                childrenPanel.Children.Add(spinner);
                context.PushParent(spinner);
                // The spinner gets a fixed height of 40, so it reserves that much of row 1 while
                // it is visible.
                spinner.Height = 40d;
                var spinnerVisible = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property<global::Belrirel.AvaloniaControls.ParentNodeDisplay, bool>(global::CompiledAvaloniaXaml.XamlIlHelpers.cme(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor, false).Build());
                spinner.Bind(global::Avalonia.Visual.IsVisibleProperty, ProvideBinding(spinnerVisible, global::Avalonia.Visual.IsVisibleProperty));
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)spinner).EndInit();

                var childList = new global::Avalonia.Controls.ItemsControl();
                ((global::System.ComponentModel.ISupportInitialize)childList).BeginInit();
                childrenPanel.Children.Add(childList);
                context.PushParent(childList);
                // Not() inverts the bool read through cmh(), so the list is shown only while that
                // value is false.
                var childListVisible = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Not().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.cmh(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                childList.Bind(global::Avalonia.Visual.IsVisibleProperty, ProvideBinding(childListVisible, global::Avalonia.Visual.IsVisibleProperty));
                // A static resource is looked up once, now, through the current parent chain with
                // the list pushed as parent. Later replacement of ChildNodeTemplate is not picked
                // up.
                var childTemplate = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"ChildNodeTemplate");
                context.ProvideTargetProperty = global::Avalonia.Controls.ItemsControl.ItemTemplateProperty;
                var childTemplateValue = childTemplate.ProvideValue(context);
                context.ProvideTargetProperty = null;
                global::CompiledAvaloniaXaml.XamlDynamicSetters.dca(childList, childTemplateValue);
                // The list's items come from an ObservableCollection of ChildNodeDisplay, so
                // adding or removing children updates the list without rebinding.
                var childItems = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property<global::Belrirel.AvaloniaControls.ParentNodeDisplay, global::System.Collections.ObjectModel.ObservableCollection<global::Belrirel.AvaloniaControls.ChildNodeDisplay>>(global::CompiledAvaloniaXaml.XamlIlHelpers.cmk(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor, false).Build());
                childList.Bind(global::Avalonia.Controls.ItemsControl.ItemsSourceProperty, ProvideBinding(childItems, global::Avalonia.Controls.ItemsControl.ItemsSourceProperty));
                // The items panel template holds a deferred Build_8 factory, so the list builds
                // its panel when it needs one rather than during this call.
                childList.ItemsPanel = new global::Avalonia.Markup.Xaml.Templates.ItemsPanelTemplate
                {
                    Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)&Build_8, context),
                };
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)childList).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)childrenPanel).EndInit();

                // The reset panel is also placed in row 1 and added after the children panel. It
                // therefore overlaps that panel and is drawn above it, anchored to the
                // bottom-right corner.
                var resetPanel = new global::Avalonia.Controls.Panel();
                ((global::System.ComponentModel.ISupportInitialize)resetPanel).BeginInit();
                layoutGrid.Children.Add(resetPanel);
                context.PushParent(resetPanel);
                global::Avalonia.Controls.Grid.SetRow(resetPanel, 1);
                resetPanel.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Right;
                resetPanel.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Bottom;

                // The two inner results are combined with a logical AND. For example, an active
                // node with a null ResetCommand gives true and false, which is false, so the panel
                // is hidden.
                var resetVisible = new global::Avalonia.Data.MultiBinding();
                context.PushParent(resetVisible);
                resetVisible.Converter = global::Avalonia.Data.Converters.BoolConverters.And;
                // This value uses the same cli() path call as the active-parent class binding.
                var isActive = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension();
                isActive.Path = new global::Avalonia.Data.CompiledBindingPathBuilder()
                          .Property<global::Belrirel.AvaloniaControls.ParentNodeDisplay, bool>(global::CompiledAvaloniaXaml.XamlIlHelpers.cli(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor, false)
                          .Build();
                resetVisible.Bindings.Add(ProvideBinding(isActive, global::CompiledAvaloniaXaml.XamlIlHelpers.cdb()));
                var hasResetCommand = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension();
                // IsNotNull turns the ResetCommand reference into a bool, so the panel depends on
                // whether a command exists, not on what the command is.
                hasResetCommand.Converter = global::Avalonia.Data.Converters.ObjectConverters.IsNotNull;
                hasResetCommand.Path = new global::Avalonia.Data.CompiledBindingPathBuilder()
                          .ElementName(context.AvaloniaNameScope, "UserControl").Property((global::Avalonia.Data.Core.IPropertyInfo)global::Belrirel.AvaloniaControls.NodeNavigation.ResetCommandProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                          .Build();
                resetVisible.Bindings.Add(ProvideBinding(hasResetCommand, global::CompiledAvaloniaXaml.XamlIlHelpers.cdb()));
                // The MultiBinding was the parent only while its inner bindings were provided. It
                // is popped before being applied to the panel's visibility.
                context.PopParent();
                resetPanel.Bind(global::Avalonia.Visual.IsVisibleProperty, resetVisible);

                var resetButton = new global::Belrirel.AvaloniaTheme.ClearButton();
                ((global::System.ComponentModel.ISupportInitialize)resetButton).BeginInit();
                resetPanel.Children.Add(resetButton);
                context.PushParent(resetButton);
                // A minimum height of 0 lets the button's height follow the 8-unit icon plus 10 of
                // padding and 2 of margin, about 20, rather than a larger minimum.
                resetButton.MinHeight = 0d;
                resetButton.Margin = new global::Avalonia.Thickness(1d, 1d, 1d, 1d);
                resetButton.Padding = new global::Avalonia.Thickness(5d, 5d, 5d, 5d);
                resetButton.Classes.Add("rewind-node");
                // The button runs the same ResetCommand that the visibility check tests, so while
                // the panel is shown this binding has a non-null command.
                var resetCommand = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().ElementName(context.AvaloniaNameScope, "UserControl").Property((global::Avalonia.Data.Core.IPropertyInfo)global::Belrirel.AvaloniaControls.NodeNavigation.ResetCommandProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build());
                resetButton.Bind(global::Avalonia.Controls.Button.CommandProperty, ProvideBinding(resetCommand, global::Avalonia.Controls.Button.CommandProperty));
                global::Avalonia.Controls.ToolTip.SetTip(resetButton, "Reset to beginning");

                // The icon is never pushed onto the parent stack because nothing on it needs a
                // binding or a resource lookup.
                var resetIcon = new global::Avalonia.Controls.Shapes.Path();
                ((global::System.ComponentModel.ISupportInitialize)resetIcon).BeginInit();
                resetButton.Content = resetIcon;
                resetIcon.Height = 8d;
                // The SkipBackward geometry is scaled uniformly into the 8-unit height, keeping
                // its aspect ratio.
                resetIcon.Data = (global::Avalonia.Media.Geometry)GlobalIcons.SkipBackward;
                // uint.MaxValue read as an ARGB color sets every channel to full, giving opaque
                // white.
                resetIcon.Fill = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(uint.MaxValue);
                resetIcon.Stretch = global::Avalonia.Media.Stretch.Uniform;
                ((global::System.ComponentModel.ISupportInitialize)resetIcon).EndInit();
                // The remaining pops run in reverse nesting order, for the reset button, the reset
                // panel, the layout grid, the card and finally the root. Each element's EndInit
                // follows its own pop.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)resetButton).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)resetPanel).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)layoutGrid).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)card).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)root).EndInit();
                // The caller receives the ClearButton root as an object.
                return root;
            }
        }
    }
}
