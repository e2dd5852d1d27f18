/*
 * Builds the visual tree for the WizardStep control template: a bordered card holding a round
 * indicator with a check mark, plus a text column with a label, an edit link and a value. Each
 * named part is registered in the supplied name scope so that styles and control code can find it
 * by name. Fixed values are set at template priority, which outranks plain style setters but
 * yields to local values and triggered styles. The check mark and edit link start hidden, so they
 * only appear when something else sets their visibility.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        /// <summary>
        /// Returns the card as the template root, with every part registered in nameScope under the
        /// same string used for its Name.
        /// </summary>
        private Control BuildWizardStepTemplate(INameScope nameScope)
        {
            // The card takes its padding, background, border and corner radius from the templated
            // control through template bindings, so setting those on the WizardStep restyles the
            // card.
            var card = new Border { Name = "PART_Card" };
            nameScope.Register("PART_Card", card);

            card.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
            card.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            card.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            card.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            card.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));

            var layout = new Grid();
            card.Child = layout;
            // The auto column sizes to the 24-pixel indicator, and the star column gives all
            // remaining width to the text.
            layout.ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(new GridLength(1d, GridUnitType.Star))
            };
            // Puts 12 pixels between the indicator column and the text column.
            layout.SetValue(Grid.ColumnSpacingProperty, 12d, BindingPriority.Template);

            // Fixed 24 by 24 square aligned to the top, so it stays beside the first line of text
            // when the text column grows taller.
            var indicator = new Border { Name = "PART_Indicator" };
            layout.Children.Add(indicator);
            nameScope.Register("PART_Indicator", indicator);

            indicator.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
            indicator.SetValue(Layoutable.WidthProperty, 24d, BindingPriority.Template);
            indicator.SetValue(Layoutable.HeightProperty, 24d, BindingPriority.Template);
            indicator.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
            indicator.SetValue(Border.BorderThicknessProperty, new Thickness(2d), BindingPriority.Template);
            // A radius of 1000 is far more than half of 24, so the indicator renders as a circle
            // at any of its sizes.
            indicator.SetValue(Border.CornerRadiusProperty, new CornerRadius(1000d), BindingPriority.Template);

            // The check is a Path scaled uniformly into 12 by 12, and clipping is off so the
            // rounded stroke caps are not cut at its edges.
            var check = new Path { Name = "PART_Check" };
            indicator.Child = check;
            nameScope.Register("PART_Check", check);

            check.SetValue(Layoutable.WidthProperty, 12d, BindingPriority.Template);
            check.SetValue(Layoutable.HeightProperty, 12d, BindingPriority.Template);
            check.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            check.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            check.SetValue(Visual.ClipToBoundsProperty, false, BindingPriority.Template);
            // The geometry is read once from the WizardStepCheck resource; if that resource is
            // missing or is not a Geometry, Data stays unset and the path draws nothing.
            if (TryGetResource("WizardStepCheck", null, out var checkData) && checkData is Geometry checkGeometry)
            {
                check.SetValue(Path.DataProperty, checkGeometry, BindingPriority.Template);
            }
            // Hidden by default; it only shows when a style or code sets IsVisible on PART_Check.
            check.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            check.SetValue(Shape.StretchProperty, Stretch.Uniform, BindingPriority.Template);
            // The stroke follows the BrushGreyscale050 resource through an observable, so it
            // updates when the resource changes, for example on a theme switch.
            check.Bind(Shape.StrokeProperty, check.GetResourceObservable("BrushGreyscale050"), BindingPriority.Template);
            check.SetValue(Shape.StrokeJoinProperty, PenLineJoin.Round, BindingPriority.Template);
            check.SetValue(Shape.StrokeLineCapProperty, PenLineCap.Round, BindingPriority.Template);
            check.SetValue(Shape.StrokeThicknessProperty, 1.5, BindingPriority.Template);

            // Stacks the top row above the value with 4 pixels between them, centred beside the
            // indicator.
            var textStack = new StackPanel { Name = "PART_TextStack" };
            layout.Children.Add(textStack);
            nameScope.Register("PART_TextStack", textStack);

            textStack.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
            textStack.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            textStack.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);

            var topRow = new Grid { Name = "PART_TopRow" };
            textStack.Children.Add(topRow);
            nameScope.Register("PART_TopRow", topRow);

            // The label takes the star column and the edit link the auto column, so a long label
            // is ellipsized while the edit link keeps its full width.
            topRow.ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(1d, GridUnitType.Star)),
                new ColumnDefinition(GridLength.Auto)
            };

            var label = new TextBlock { Name = "PART_Label" };
            topRow.Children.Add(label);
            nameScope.Register("PART_Label", label);

            label.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
            label.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            label.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
            label.SetValue(TextBlock.FontWeightProperty, FontWeight.Medium, BindingPriority.Template);
            label.SetValue(TextBlock.LineHeightProperty, 14.4, BindingPriority.Template);
            // Shows the control's Label property; CharacterEllipsis trims it when it overflows the
            // star column.
            label.Bind(TextBlock.TextProperty, new TemplateBinding(WizardStep.LabelProperty));
            label.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis, BindingPriority.Template);

            // The edit link is 8 pixels from the label, underlined and coloured from
            // BrushPurple400, and shows the control's EditText.
            var edit = new TextBlock { Name = "PART_Edit" };
            topRow.Children.Add(edit);
            nameScope.Register("PART_Edit", edit);

            edit.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
            edit.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            edit.SetValue(Layoutable.MarginProperty, new Thickness(8d, 0d, 0d, 0d), BindingPriority.Template);
            edit.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
            edit.SetValue(TextBlock.FontWeightProperty, FontWeight.Medium, BindingPriority.Template);
            edit.SetValue(TextBlock.LetterSpacingProperty, 0.14, BindingPriority.Template);
            edit.SetValue(TextBlock.LineHeightProperty, 18.2, BindingPriority.Template);
            edit.Bind(TextBlock.ForegroundProperty, edit.GetResourceObservable("BrushPurple400"), BindingPriority.Template);
            // Hit testing is off, so pointer input goes past the text to the elements beneath it;
            // it also stays hidden until something sets IsVisible.
            edit.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
            edit.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            edit.Bind(TextBlock.TextProperty, new TemplateBinding(WizardStep.EditTextProperty));
            edit.SetValue(TextBlock.TextDecorationsProperty, TextDecorations.Underline, BindingPriority.Template);

            // The value line spans the full text width below the top row and is also trimmed with
            // an ellipsis.
            var value = new TextBlock { Name = "PART_Value" };
            textStack.Children.Add(value);
            nameScope.Register("PART_Value", value);

            value.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
            value.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
            value.SetValue(TextBlock.LetterSpacingProperty, -0.264, BindingPriority.Template);
            value.SetValue(TextBlock.LineHeightProperty, 15.6, BindingPriority.Template);
            value.Bind(TextBlock.TextProperty, new TemplateBinding(WizardStep.ValueProperty));
            value.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis, BindingPriority.Template);

            // Only the card is returned; the other parts are reached through the name scope or the
            // card's children.
            return card;
        }
    }
}
