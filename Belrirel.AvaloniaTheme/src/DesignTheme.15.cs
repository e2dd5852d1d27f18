/*
 * Builds the control template tree for a numbered wizard step and returns its root grid; a second
 * builder parses a small chevron geometry. The indicator cell holds an index number and a check
 * path stacked in one panel. Beside it sit the label with an edit link, and a value line sits
 * under the label. Each named part is registered in the name scope under its PART_ name, and the
 * text and command parts take their values by template binding from WizardStepNumbered properties.
 * PushParent and PopParent calls must stay balanced around the elements whose resources are
 * resolved while they are open.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Transformation;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Avalonia.Styling.Styles
    {
        private partial class d
        {
            /// <summary>
            /// Returns a Grid whose children are fully configured; every BeginInit has a matching
            /// EndInit once that element's properties and children are set, and the root's EndInit
            /// runs last, after the final PopParent.
            /// </summary>
            public static object Build_241(global::System.IServiceProvider c)
            {
                var context = CreateContext(c);
                context.IntermediateRoot = new Grid();
                var root = context.IntermediateRoot;
                ((ISupportInitialize)root).BeginInit();
                var layout = (Grid)root;
                // The grid stays on the parent stack until the end of the method, so every later
                // resource lookup runs with it as an ancestor.
                context.PushParent(layout);
                layout.Name = "PART_Layout";
                // Registering the name lets the templated control find this grid by name; a second
                // registration of the same name in this scope would collide.
                context.AvaloniaNameScope.Register("PART_Layout", layout);

                var layoutColumns = new ColumnDefinitions();
                layoutColumns.Capacity = 2;
                // An Auto column sized to the 18-wide indicator, then a Star column that takes the
                // rest, with 12 units between them.
                layoutColumns.Add(new ColumnDefinition(new GridLength(0d, GridUnitType.Auto)));
                layoutColumns.Add(new ColumnDefinition(new GridLength(1d, GridUnitType.Star)));
                layout.ColumnDefinitions = layoutColumns;
                layout.SetValue<double>(Grid.ColumnSpacingProperty, 12d, BindingPriority.Template);

                var layoutRows = new RowDefinitions();
                layoutRows.Capacity = 2;
                // Two Auto rows, each sized to its content with 4 units between them: label row,
                // then value row.
                layoutRows.Add(new RowDefinition(new GridLength(0d, GridUnitType.Auto)));
                layoutRows.Add(new RowDefinition(new GridLength(0d, GridUnitType.Auto)));
                layout.RowDefinitions = layoutRows;
                layout.SetValue<double>(Grid.RowSpacingProperty, 4d, BindingPriority.Template);

                // The indicator panel overlays its children in one cell, so the index text and the
                // check path occupy the same 18-wide area.
                var indicator = new Panel();
                ((ISupportInitialize)indicator).BeginInit();
                layout.Children.Add(indicator);
                context.PushParent(indicator);
                indicator.Name = "PART_Indicator";
                context.AvaloniaNameScope.Register("PART_Indicator", indicator);
                indicator.SetValue<int>(Grid.RowProperty, 0, BindingPriority.Template);
                indicator.SetValue<int>(Grid.ColumnProperty, 0, BindingPriority.Template);
                // A fixed width keeps the second column's left edge in the same place whatever the
                // index text measures.
                indicator.SetValue<double>(Layoutable.WidthProperty, 18d, BindingPriority.Template);
                indicator.SetValue<VerticalAlignment>(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                var indexText = new TextBlock();
                ((ISupportInitialize)indexText).BeginInit();
                indicator.Children.Add(indexText);
                indexText.Name = "PART_Index";
                context.AvaloniaNameScope.Register("PART_Index", indexText);
                indexText.SetValue<HorizontalAlignment>(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                indexText.SetValue<VerticalAlignment>(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                indexText.SetValue<double>(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
                indexText.SetValue<FontWeight>(TextBlock.FontWeightProperty, FontWeight.Medium, BindingPriority.Template);
                // A line height of 14.4 is 1.2 times the 12-point font size, the same ratio the
                // label uses, so the two texts line up in row 0.
                indexText.SetValue<double>(TextBlock.LineHeightProperty, 14.4, BindingPriority.Template);
                // Shows the control's Index value; the binding follows later changes to it.
                indexText.Bind((AvaloniaProperty)TextBlock.TextProperty, new TemplateBinding((AvaloniaProperty)WizardStepNumbered.IndexProperty).ProvideValue());
                ((ISupportInitialize)indexText).EndInit();

                var check = new Path();
                ((ISupportInitialize)check).BeginInit();
                indicator.Children.Add(check);
                // Pushed because this element resolves resources below, so the lookups see it and
                // its ancestors in the stack.
                context.PushParent(check);
                check.Name = "PART_Check";
                context.AvaloniaNameScope.Register("PART_Check", check);
                check.SetValue<double>(Layoutable.WidthProperty, 12d, BindingPriority.Template);
                check.SetValue<double>(Layoutable.HeightProperty, 12d, BindingPriority.Template);
                check.SetValue<HorizontalAlignment>(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                check.SetValue<VerticalAlignment>(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                check.SetValue<bool>(Visual.ClipToBoundsProperty, false, BindingPriority.Template);
                // The static resource is looked up once, here, and the geometry it returns is
                // passed on for the check.
                var checkGeometry = new StaticResourceExtension((object)"WizardStepNumberedCheck");
                // The extension reads the target property from the context; resetting it to null
                // afterwards keeps it from carrying into the next lookup.
                context.ProvideTargetProperty = Path.DataProperty;
                var checkData = checkGeometry.ProvideValue(context);
                context.ProvideTargetProperty = null;
                global::CompiledAvaloniaXaml.XamlDynamicSetters.jn(check, BindingPriority.Template, checkData);
                // Starts hidden, so by default the indicator shows only the index number.
                check.SetValue<bool>(Visual.IsVisibleProperty, false, BindingPriority.Template);
                // Uniform stretch scales the geometry to fit the 12 by 12 box without distortion.
                check.SetValue<Stretch>(Shape.StretchProperty, Stretch.Uniform, BindingPriority.Template);
                // A dynamic resource yields a binding instead of a fixed brush, so the stroke
                // follows later changes to that resource key.
                var strokeBrush = new DynamicResourceExtension((object)"BrushGreyscale050");
                context.ProvideTargetProperty = Shape.StrokeProperty;
                var strokeBinding = strokeBrush.ProvideValue(context);
                context.ProvideTargetProperty = null;
                check.Bind((AvaloniaProperty)Shape.StrokeProperty, strokeBinding);
                check.SetValue<PenLineJoin>(Shape.StrokeJoinProperty, PenLineJoin.Round, BindingPriority.Template);
                check.SetValue<PenLineCap>(Shape.StrokeLineCapProperty, PenLineCap.Round, BindingPriority.Template);
                check.SetValue<double>(Shape.StrokeThicknessProperty, 1.5, BindingPriority.Template);
                // The pops undo the pushes in reverse order: first the check, then the indicator,
                // leaving the outer grid on the stack.
                context.PopParent();
                ((ISupportInitialize)check).EndInit();
                context.PopParent();
                ((ISupportInitialize)indicator).EndInit();

                // A nested grid in row 0, column 1 puts the label and edit link side by side
                // without adding columns to the outer grid.
                var topRow = new Grid();
                ((ISupportInitialize)topRow).BeginInit();
                layout.Children.Add(topRow);
                topRow.Name = "PART_TopRow";
                context.AvaloniaNameScope.Register("PART_TopRow", topRow);
                topRow.SetValue<int>(Grid.RowProperty, 0, BindingPriority.Template);
                topRow.SetValue<int>(Grid.ColumnProperty, 1, BindingPriority.Template);
                var topRowColumns = new ColumnDefinitions();
                topRowColumns.Capacity = 2;
                // The Star column lets the label take leftover width, while the Auto column keeps
                // the link at its natural size. When space runs short, the label shrinks first.
                topRowColumns.Add(new ColumnDefinition(new GridLength(1d, GridUnitType.Star)));
                topRowColumns.Add(new ColumnDefinition(new GridLength(0d, GridUnitType.Auto)));
                topRow.ColumnDefinitions = topRowColumns;

                var labelText = new TextBlock();
                ((ISupportInitialize)labelText).BeginInit();
                topRow.Children.Add(labelText);
                labelText.Name = "PART_Label";
                context.AvaloniaNameScope.Register("PART_Label", labelText);
                labelText.SetValue<VerticalAlignment>(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                labelText.SetValue<double>(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
                labelText.SetValue<FontWeight>(TextBlock.FontWeightProperty, FontWeight.Medium, BindingPriority.Template);
                labelText.SetValue<double>(TextBlock.LineHeightProperty, 14.4, BindingPriority.Template);
                labelText.Bind((AvaloniaProperty)TextBlock.TextProperty, new TemplateBinding((AvaloniaProperty)WizardStepNumbered.LabelProperty).ProvideValue());
                // With the Star column limiting its width, long labels end in an ellipsis instead
                // of overflowing into the link.
                labelText.SetValue<TextTrimming>(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis, BindingPriority.Template);
                ((ISupportInitialize)labelText).EndInit();

                var editLink = new Link();
                ((ISupportInitialize)editLink).BeginInit();
                topRow.Children.Add(editLink);
                editLink.Name = "PART_Edit";
                context.AvaloniaNameScope.Register("PART_Edit", editLink);
                editLink.SetValue<int>(Grid.ColumnProperty, 1, BindingPriority.Template);
                // The 8-unit left margin separates the link from the label text.
                editLink.SetValue<Thickness>(Layoutable.MarginProperty, new Thickness(8d, 0d, 0d, 0d), BindingPriority.Template);
                editLink.SetValue<VerticalAlignment>(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                editLink.Classes.Add("s");
                // Command, command parameter and text each come from separate WizardStepNumbered
                // properties, so the control can change any of them at runtime.
                editLink.Bind((AvaloniaProperty)Button.CommandProperty, new TemplateBinding((AvaloniaProperty)WizardStepNumbered.EditCommandProperty).ProvideValue());
                global::CompiledAvaloniaXaml.XamlDynamicSetters.jx(editLink, BindingPriority.Template, new TemplateBinding((AvaloniaProperty)WizardStepNumbered.EditCommandParameterProperty).ProvideValue());
                global::CompiledAvaloniaXaml.XamlDynamicSetters.js(editLink, BindingPriority.Template, new TemplateBinding((AvaloniaProperty)WizardStepNumbered.EditTextProperty).ProvideValue());
                // Hidden at template priority by default, like the check mark.
                editLink.SetValue<bool>(Visual.IsVisibleProperty, false, BindingPriority.Template);
                ((ISupportInitialize)editLink).EndInit();
                ((ISupportInitialize)topRow).EndInit();

                var valueText = new TextBlock();
                ((ISupportInitialize)valueText).BeginInit();
                layout.Children.Add(valueText);
                valueText.Name = "PART_Value";
                context.AvaloniaNameScope.Register("PART_Value", valueText);
                // Row 1, column 1 places the value under the label; row 1 of column 0 stays empty,
                // so the value lines up with the label text rather than with the indicator.
                valueText.SetValue<int>(Grid.RowProperty, 1, BindingPriority.Template);
                valueText.SetValue<int>(Grid.ColumnProperty, 1, BindingPriority.Template);
                valueText.SetValue<double>(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
                valueText.SetValue<FontWeight>(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                // Letter spacing of -0.264 equals 12 times -0.022, a slight tightening scaled to
                // the font size. Line height 15.6 is 12 times 1.3.
                valueText.SetValue<double>(TextBlock.LetterSpacingProperty, -0.264, BindingPriority.Template);
                valueText.SetValue<double>(TextBlock.LineHeightProperty, 15.6, BindingPriority.Template);
                valueText.Bind((AvaloniaProperty)TextBlock.TextProperty, new TemplateBinding((AvaloniaProperty)WizardStepNumbered.ValueProperty).ProvideValue());
                valueText.SetValue<TextTrimming>(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis, BindingPriority.Template);
                ((ISupportInitialize)valueText).EndInit();

                // This pop matches the push of the outer grid, leaving the parent stack as it was
                // on entry.
                context.PopParent();
                ((ISupportInitialize)root).EndInit();
                return root;
            }
            public static object Build_242(global::System.IServiceProvider c)
            {
                var context = CreateContext(c);
                // The path starts at (0,0), goes to (7,7), then to (14,0): an open V 14 units wide
                // and 7 deep.
                return global::Avalonia.Media.StreamGeometry.Parse("M 0 0 L 7 7 L 14 0");
            }
        }
    }
}
