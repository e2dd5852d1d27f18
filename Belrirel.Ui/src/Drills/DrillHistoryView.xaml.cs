/*
 * Builds one row of the drill history table as a seven-column Grid and returns it. Build_8 creates
 * one shared context, then for each cell creates the control, pushes it onto the context's parent
 * stack, sets its properties and bindings, pops it and ends its initialization, so pushes and pops
 * nest exactly like the visual tree. Most bindings read a single property from the row's data
 * context through PropertyBinding and are resolved by Provide. The history list reads from an
 * enclosing DrillGameHistory control instead, and the open button's command comes from the view
 * model of the element named root.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Core;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Svg.Skia;
using CompiledAvaloniaXaml;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillHistoryView : UserControl
{
    private partial class XamlClosure_5
    {
        /// <summary>
        /// Returns the finished Grid. The provider supplies the services for the shared context,
        /// and that same context is handed to each of the four deferred template factories below.
        /// </summary>
        public static unsafe object Build_8(IServiceProvider provider)
        {
            // Every binding, the parent stack and the lookup of the element named root below go
            // through this one context object.
            var context = CreateContext(provider);

            // Builds a compiled binding whose path is one property read from the row's data
            // context through the INotifyPropertyChanged accessor, so the target follows that
            // property's change notifications.
            CompiledBindingExtension PropertyBinding(IPropertyInfo property) =>
                new CompiledBindingExtension(new CompiledBindingPathBuilder(1)
                    .Property(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());

            // Resolves a binding against its target. The target property is set on the context
            // only for the duration of ProvideValue and is cleared afterwards, so a later call
            // never sees a stale target. Class bindings pass a "class:name" string instead of an
            // AvaloniaProperty.
            CompiledBindingExtension Provide(CompiledBindingExtension binding, object targetProperty)
            {
                context.ProvideTargetProperty = targetProperty;
                var provided = binding.ProvideValue(context);
                context.ProvideTargetProperty = null;
                return provided;
            }

            var row = new Grid();
            // Records the Grid as the root under construction before any child is created or
            // bound.
            context.IntermediateRoot = row;
            ((ISupportInitialize)row).BeginInit();
            // The Grid is pushed first and popped last, just before its own EndInit, so every
            // child is built with the row beneath it on the parent stack.
            context.PushParent(row);

            // Toggles the incorrect-row class on the whole row from the ech() property of the data
            // context. The same property drives the incorrect-action class on the chosen-action
            // and result text further down.
            row.BindClass("incorrect-row", Provide(PropertyBinding(XamlIlHelpers.ech()), "class:incorrect-row"), null);
            // Column 0 sizes to its content, and the rest share the leftover width by star weights
            // 0.8, 1, 1, 1, 0.8 and 0.7, which total 5.3. With 530 px left over, column 1 gets 80
            // px, columns 2 to 4 get 100 px each, column 5 gets 80 px and column 6 gets 70 px.
            row.ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(0, GridUnitType.Auto)),
                new ColumnDefinition(new GridLength(0.8, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(1d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(1d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(1d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0.8, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0.7, GridUnitType.Star))
            };

            // The expander cell has no child and no binding, so unlike the other cells it is never
            // pushed onto the parent stack. It lands in column 0 because no column is set on it.
            var expanderCell = new Border();
            ((ISupportInitialize)expanderCell).BeginInit();
            row.Children.Add(expanderCell);
            expanderCell.Classes.Add("data-cell");
            expanderCell.Classes.Add("expander-column");
            ((ISupportInitialize)expanderCell).EndInit();

            var historyCell = new Border();
            ((ISupportInitialize)historyCell).BeginInit();
            row.Children.Add(historyCell);
            context.PushParent(historyCell);
            Grid.SetColumn(historyCell, 1);
            historyCell.Classes.Add("data-cell");
            var historyItems = new ItemsControl();
            ((ISupportInitialize)historyItems).BeginInit();
            historyCell.Child = historyItems;
            context.PushParent(historyItems);
            // The history items come from the ebo() property of the nearest ancestor of type
            // DrillGameHistory, not from the row's data context. The binding can only resolve once
            // the row sits inside such a control.
            var historySource = new CompiledBindingExtension(new CompiledBindingPathBuilder(1)
                .Ancestor(typeof(DrillGameHistory), 0)
                .Property(XamlIlHelpers.ebo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                .Build());
            historyItems.Bind(ItemsControl.ItemsSourceProperty, Provide(historySource, ItemsControl.ItemsSourceProperty));
            // The panel and item template content are not built here. Build_9 and Build_10 are
            // handed over as deferred factories that produce the content when the templates are
            // used.
            historyItems.ItemsPanel = new ItemsPanelTemplate
            {
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_9, context)
            };
            var historyTemplate = new DataTemplate();
            // The template is pushed while its deferred factory is created and popped straight
            // after. This keeps the stack balanced before historyItems itself is popped.
            context.PushParent(historyTemplate);
            historyTemplate.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_10, context);
            context.PopParent();
            historyItems.ItemTemplate = historyTemplate;
            context.PopParent();
            ((ISupportInitialize)historyItems).EndInit();
            context.PopParent();
            ((ISupportInitialize)historyCell).EndInit();

            var actionsCell = new Border();
            ((ISupportInitialize)actionsCell).BeginInit();
            row.Children.Add(actionsCell);
            context.PushParent(actionsCell);
            Grid.SetColumn(actionsCell, 2);
            actionsCell.Classes.Add("data-cell");
            // A plain Panel places both children in the same space, so the Preflop label and the
            // action list overlap. The label's visibility is bound separately.
            var actionsPanel = new Panel();
            ((ISupportInitialize)actionsPanel).BeginInit();
            actionsCell.Child = actionsPanel;
            context.PushParent(actionsPanel);

            var preflopLabel = new TextBlock();
            ((ISupportInitialize)preflopLabel).BeginInit();
            actionsPanel.Children.Add(preflopLabel);
            context.PushParent(preflopLabel);
            preflopLabel.HorizontalAlignment = HorizontalAlignment.Center;
            preflopLabel.VerticalAlignment = VerticalAlignment.Center;
            // Visibility follows the ecj() property of the data context.
            preflopLabel.Bind(Visual.IsVisibleProperty, Provide(PropertyBinding(XamlIlHelpers.ecj()), Visual.IsVisibleProperty));
            preflopLabel.Opacity = 0.6;
            preflopLabel.Text = "Preflop";
            context.PopParent();
            ((ISupportInitialize)preflopLabel).EndInit();

            var actionItems = new ItemsControl();
            ((ISupportInitialize)actionItems).BeginInit();
            actionsPanel.Children.Add(actionItems);
            context.PushParent(actionItems);
            // The action list reads its items from ecm() on the data context. Its panel and item
            // visuals come from Build_11 and Build_12, deferred in the same way as the history
            // list.
            actionItems.Bind(ItemsControl.ItemsSourceProperty, Provide(PropertyBinding(XamlIlHelpers.ecm()), ItemsControl.ItemsSourceProperty));
            actionItems.ItemsPanel = new ItemsPanelTemplate
            {
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_11, context)
            };
            var actionTemplate = new DataTemplate();
            context.PushParent(actionTemplate);
            actionTemplate.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_12, context);
            context.PopParent();
            actionItems.ItemTemplate = actionTemplate;
            context.PopParent();
            ((ISupportInitialize)actionItems).EndInit();
            context.PopParent();
            ((ISupportInitialize)actionsPanel).EndInit();
            context.PopParent();
            ((ISupportInitialize)actionsCell).EndInit();

            var chosenActionCell = new Border();
            ((ISupportInitialize)chosenActionCell).BeginInit();
            row.Children.Add(chosenActionCell);
            context.PushParent(chosenActionCell);
            Grid.SetColumn(chosenActionCell, 3);
            chosenActionCell.Classes.Add("data-cell");
            var chosenActionText = new TextBlock();
            ((ISupportInitialize)chosenActionText).BeginInit();
            chosenActionCell.Child = chosenActionText;
            context.PushParent(chosenActionText);
            chosenActionText.BindClass("incorrect-action", Provide(PropertyBinding(XamlIlHelpers.ech()), "class:incorrect-action"), null);
            // The chosen action text comes from ecp() through the TruncateAction converter. The
            // converter is set on the extension before Provide resolves it, so the resolved
            // binding carries it.
            var chosenActionBinding = PropertyBinding(XamlIlHelpers.ecp());
            chosenActionBinding.Converter = BelrirelConverters.TruncateAction;
            chosenActionText.Bind(TextBlock.TextProperty, Provide(chosenActionBinding, TextBlock.TextProperty));
            context.PopParent();
            ((ISupportInitialize)chosenActionText).EndInit();
            context.PopParent();
            ((ISupportInitialize)chosenActionCell).EndInit();

            var expectedActionCell = new Border();
            ((ISupportInitialize)expectedActionCell).BeginInit();
            row.Children.Add(expectedActionCell);
            context.PushParent(expectedActionCell);
            Grid.SetColumn(expectedActionCell, 4);
            expectedActionCell.Classes.Add("data-cell");
            var expectedActionText = new TextBlock();
            ((ISupportInitialize)expectedActionText).BeginInit();
            expectedActionCell.Child = expectedActionText;
            context.PushParent(expectedActionText);
            expectedActionText.Opacity = 0.7;
            // The expected action uses ecs() with the same converter as the chosen action, and it
            // is drawn at lower opacity.
            var expectedActionBinding = PropertyBinding(XamlIlHelpers.ecs());
            expectedActionBinding.Converter = BelrirelConverters.TruncateAction;
            expectedActionText.Bind(TextBlock.TextProperty, Provide(expectedActionBinding, TextBlock.TextProperty));
            context.PopParent();
            ((ISupportInitialize)expectedActionText).EndInit();
            context.PopParent();
            ((ISupportInitialize)expectedActionCell).EndInit();

            var resultCell = new Border();
            ((ISupportInitialize)resultCell).BeginInit();
            row.Children.Add(resultCell);
            context.PushParent(resultCell);
            Grid.SetColumn(resultCell, 5);
            resultCell.Classes.Add("data-cell");
            var resultText = new TextBlock();
            ((ISupportInitialize)resultText).BeginInit();
            resultCell.Child = resultText;
            context.PushParent(resultText);
            resultText.HorizontalAlignment = HorizontalAlignment.Center;
            // The result text shares the incorrect-action class switch with the chosen-action
            // text, both driven by ech(), and shows ecu() as its text.
            resultText.BindClass("incorrect-action", Provide(PropertyBinding(XamlIlHelpers.ech()), "class:incorrect-action"), null);
            resultText.Bind(TextBlock.TextProperty, Provide(PropertyBinding(XamlIlHelpers.ecu()), TextBlock.TextProperty));
            context.PopParent();
            ((ISupportInitialize)resultText).EndInit();
            context.PopParent();
            ((ISupportInitialize)resultCell).EndInit();

            var openCell = new Border();
            ((ISupportInitialize)openCell).BeginInit();
            row.Children.Add(openCell);
            context.PushParent(openCell);
            Grid.SetColumn(openCell, 6);
            openCell.Classes.Add("data-cell");
            var openButton = new Button();
            ((ISupportInitialize)openButton).BeginInit();
            openCell.Child = openButton;
            context.PushParent(openButton);
            openButton.HorizontalAlignment = HorizontalAlignment.Center;
            openButton.VerticalAlignment = VerticalAlignment.Center;
            openButton.Classes.Add("btn-clear");
            // The command is found by name: the element named root in the context's name scope,
            // then its DataContext cast to DrillTableViewModel, then that view model's ecw()
            // property. This reaches the table's view model from inside the row's own data
            // context.
            var commandBinding = new CompiledBindingExtension(new CompiledBindingPathBuilder(1)
                .ElementName(context.AvaloniaNameScope, "root")
                .Property((IPropertyInfo)StyledElement.DataContextProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                .TypeCast<DrillTableViewModel>()
                .Property(XamlIlHelpers.ecw(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                .Build());
            openButton.Bind(Button.CommandProperty, Provide(commandBinding, Button.CommandProperty));
            // An empty compiled binding binds to the data context itself, so the command receives
            // the row's whole data item as its parameter.
            openButton.Bind(Button.CommandParameterProperty, Provide(new CompiledBindingExtension(), Button.CommandParameterProperty));
            // The Svg control takes the shared context in its constructor.
            var openIcon = new Svg(context);
            ((ISupportInitialize)openIcon).BeginInit();
            openButton.Content = openIcon;
            openIcon.Height = 14;
            openIcon.VerticalAlignment = VerticalAlignment.Center;
            // The icon is loaded from an avares resource in the Belrirel.AvaloniaControls assembly
            // and is fixed at 14 px high.
            openIcon.Path = "avares://Belrirel.AvaloniaControls/Assets/Icons/open-external.svg";
            ((ISupportInitialize)openIcon).EndInit();
            context.PopParent();
            ((ISupportInitialize)openButton).EndInit();
            context.PopParent();
            ((ISupportInitialize)openCell).EndInit();

            // This pop pairs with the push at the start and leaves the parent stack as it was
            // before the call. EndInit on the row then completes initialization after all seven
            // cells are in place.
            context.PopParent();
            ((ISupportInitialize)row).EndInit();
            return row;
        }
    }
}
