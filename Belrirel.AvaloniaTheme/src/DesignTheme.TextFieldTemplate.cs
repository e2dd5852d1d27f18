/*
 * Builds, in code, the visual tree that a text field control uses as its template. A header line,
 * a bordered input row and a help line are stacked inside a validation-error wrapper. Inside the
 * border, optional side content sits on either side of a scrollable area, where placeholder text
 * is layered under the editable text. Each named part is registered in the caller's name scope
 * under the same string as its Name, so the templated control can look it up. Fixed typography and
 * resource brushes are set at Template priority, below local values, and most other properties are
 * template bindings to the owning control.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private partial class Build
    {
        /// <summary>
        /// Returns the root of a new tree on each call. Every PART_ name is registered into
        /// nameScope, so each built tree needs its own scope; otherwise the same names would be
        /// registered twice.
        /// </summary>
        public static Control TextFieldTemplate(INameScope nameScope)
        {
            // The root wraps the whole field, header and help text included, so validation errors
            // for the templated control are shown around the entire template.
            DataValidationErrors root = new DataValidationErrors();

            StackPanel layout = new StackPanel();
            root.Content = layout;
            // The 12-pixel gap separates the header from the input-and-help block below it.
            layout.SetValue(StackPanel.SpacingProperty, 12.0, BindingPriority.Template);

            TextBlock header = new TextBlock();
            layout.Children.Add(header);
            header.Name = "PART_Header";
            nameScope.Register("PART_Header", header);
            header.SetValue(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat, BindingPriority.Template);
            header.SetValue(TextBlock.FontSizeProperty, 14.0, BindingPriority.Template);
            header.SetValue(TextBlock.FontWeightProperty, FontWeight.Medium, BindingPriority.Template);
            // The brush comes from a resource observable rather than a fixed value, so the
            // foreground follows the resource if it is replaced at runtime.
            header.Bind(TextBlock.ForegroundProperty, header.GetResourceObservable("BrushGreyscale100"), BindingPriority.Template);
            // The header is hidden when Header is null or empty, so an unused header takes up no
            // height.
            header.Bind(Visual.IsVisibleProperty, new TemplateBinding(TextField.HeaderProperty)
            {
                Converter = StringConverters.IsNotNullOrEmpty
            }.ProvideValue());
            header.SetValue(TextBlock.LetterSpacingProperty, 0.14, BindingPriority.Template);
            header.SetValue(TextBlock.LineHeightProperty, 18.2, BindingPriority.Template);
            // Text and visibility read the same Header property, so the line appears and
            // disappears together with its text.
            header.Bind(TextBlock.TextProperty, new TemplateBinding(TextField.HeaderProperty).ProvideValue());
            header.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis, BindingPriority.Template);

            StackPanel body = new StackPanel();
            layout.Children.Add(body);
            // The 8-pixel gap applies between the bordered input and the help text.
            body.SetValue(StackPanel.SpacingProperty, 8.0, BindingPriority.Template);

            Border border = new Border();
            body.Children.Add(border);
            border.Name = "PART_BorderElement";
            nameScope.Register("PART_BorderElement", border);
            // The border keeps a height of at least 40 pixels even when the text and side content
            // are shorter.
            border.SetValue(Layoutable.MinHeightProperty, 40.0, BindingPriority.Template);
            // The border takes its padding, background, outline and corner radius from the
            // control, so styles set on the field reach the visible box.
            border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
            border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
            border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
            border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
            border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());

            Grid grid = new Grid();
            border.Child = grid;
            // The side columns size to their content and the middle column takes whatever remains.
            // For example, in a 300-pixel grid, a 20-pixel left item (28 with its margin) and a
            // 24-pixel right item (32) leave 240 pixels for the text area.
            grid.ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(0.0, GridUnitType.Auto)),
                new ColumnDefinition(new GridLength(1.0, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0.0, GridUnitType.Auto))
            };

            ContentPresenter innerLeft = new ContentPresenter();
            grid.Children.Add(innerLeft);
            innerLeft.Name = "PART_InnerLeftContent";
            nameScope.Register("PART_InnerLeftContent", innerLeft);
            innerLeft.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
            // The 8-pixel right margin spaces the left content from the text. It only costs width
            // while the presenter is visible.
            innerLeft.SetValue(Layoutable.MarginProperty, new Thickness(0.0, 0.0, 8.0, 0.0), BindingPriority.Template);
            innerLeft.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            innerLeft.Bind(ContentPresenter.ContentProperty, new TemplateBinding(TextBox.InnerLeftContentProperty).ProvideValue());
            // The left content is visible only when InnerLeftContent is non-null, so an empty left
            // column collapses to zero width.
            innerLeft.Bind(Visual.IsVisibleProperty, new TemplateBinding(TextBox.InnerLeftContentProperty)
            {
                Converter = ObjectConverters.IsNotNull
            }.ProvideValue());

            ScrollViewer scrollViewer = new ScrollViewer();
            grid.Children.Add(scrollViewer);
            scrollViewer.Name = "PART_ScrollViewer";
            nameScope.Register("PART_ScrollViewer", scrollViewer);
            scrollViewer.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
            // These bindings read the ScrollViewer attached properties from the templated control,
            // so setting them on the field configures this inner viewer.
            scrollViewer.Bind(ScrollViewer.AllowAutoHideProperty, new TemplateBinding(ScrollViewer.AllowAutoHideProperty).ProvideValue());
            scrollViewer.Bind(ScrollViewer.BringIntoViewOnFocusChangeProperty, new TemplateBinding(ScrollViewer.BringIntoViewOnFocusChangeProperty).ProvideValue());
            scrollViewer.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty).ProvideValue());
            scrollViewer.Bind(ScrollViewer.IsScrollChainingEnabledProperty, new TemplateBinding(ScrollViewer.IsScrollChainingEnabledProperty).ProvideValue());
            scrollViewer.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty).ProvideValue());

            // The plain Panel stacks its children in one cell. The placeholder is added first, so
            // it is drawn beneath the text presenter at the same position.
            Panel textPanel = new Panel();
            scrollViewer.Content = textPanel;

            TextBlock placeholder = new TextBlock();
            textPanel.Children.Add(placeholder);
            placeholder.Name = "PART_Placeholder";
            nameScope.Register("PART_Placeholder", placeholder);
            // The placeholder uses the control's content alignment and font settings, so it lines
            // up with the text that will replace it.
            placeholder.Bind(Layoutable.HorizontalAlignmentProperty, new TemplateBinding(TextBox.HorizontalContentAlignmentProperty).ProvideValue());
            placeholder.Bind(Layoutable.VerticalAlignmentProperty, new TemplateBinding(TextBox.VerticalContentAlignmentProperty).ProvideValue());
            placeholder.Bind(TextBlock.FontFamilyProperty, new TemplateBinding(TemplatedControl.FontFamilyProperty).ProvideValue());
            placeholder.Bind(TextBlock.FontSizeProperty, new TemplateBinding(TemplatedControl.FontSizeProperty).ProvideValue());
            placeholder.Bind(TextBlock.FontWeightProperty, new TemplateBinding(TemplatedControl.FontWeightProperty).ProvideValue());
            // A lighter resource brush than the header's distinguishes the hint from real input.
            placeholder.Bind(TextBlock.ForegroundProperty, placeholder.GetResourceObservable("BrushGreyscale400"), BindingPriority.Template);
            // The placeholder shows only while Text is null or empty and hides as soon as one
            // character is entered.
            placeholder.Bind(Visual.IsVisibleProperty, new TemplateBinding(TextBox.TextProperty)
            {
                Converter = StringConverters.IsNullOrEmpty
            }.ProvideValue());
            placeholder.Bind(TextBlock.LetterSpacingProperty, new TemplateBinding(TextBox.LetterSpacingProperty).ProvideValue());
            placeholder.Bind(TextBlock.TextProperty, new TemplateBinding(TextField.PlaceholderTextProperty).ProvideValue());

            // The presenter draws the text, caret and selection. Its caret, selection and password
            // settings mirror the control's state through the bindings below.
            TextPresenter textPresenter = new TextPresenter();
            textPanel.Children.Add(textPresenter);
            textPresenter.Name = "PART_TextPresenter";
            nameScope.Register("PART_TextPresenter", textPresenter);
            textPresenter.Bind(Layoutable.HorizontalAlignmentProperty, new TemplateBinding(TextBox.HorizontalContentAlignmentProperty).ProvideValue());
            textPresenter.Bind(Layoutable.VerticalAlignmentProperty, new TemplateBinding(TextBox.VerticalContentAlignmentProperty).ProvideValue());
            textPresenter.Bind(TextPresenter.CaretBrushProperty, new TemplateBinding(TextBox.CaretBrushProperty).ProvideValue());
            textPresenter.Bind(TextPresenter.CaretIndexProperty, new TemplateBinding(TextBox.CaretIndexProperty).ProvideValue());
            textPresenter.Bind(TextPresenter.PasswordCharProperty, new TemplateBinding(TextBox.PasswordCharProperty).ProvideValue());
            textPresenter.Bind(TextPresenter.RevealPasswordProperty, new TemplateBinding(TextBox.RevealPasswordProperty).ProvideValue());
            textPresenter.Bind(TextPresenter.SelectionBrushProperty, new TemplateBinding(TextBox.SelectionBrushProperty).ProvideValue());
            textPresenter.Bind(TextPresenter.SelectionEndProperty, new TemplateBinding(TextBox.SelectionEndProperty).ProvideValue());
            textPresenter.Bind(TextPresenter.SelectionForegroundBrushProperty, new TemplateBinding(TextBox.SelectionForegroundBrushProperty).ProvideValue());
            textPresenter.Bind(TextPresenter.SelectionStartProperty, new TemplateBinding(TextBox.SelectionStartProperty).ProvideValue());
            // The text binding is two-way, so text changed in the presenter flows back to the
            // control's Text. The neighbouring bindings only carry values from the control into
            // the presenter.
            textPresenter.Bind(TextPresenter.TextProperty, new TemplateBinding(TextBox.TextProperty)
            {
                Mode = BindingMode.TwoWay
            }.ProvideValue());
            textPresenter.Bind(TextPresenter.TextAlignmentProperty, new TemplateBinding(TextBox.TextAlignmentProperty).ProvideValue());
            textPresenter.Bind(TextPresenter.TextWrappingProperty, new TemplateBinding(TextBox.TextWrappingProperty).ProvideValue());

            // The right-side presenter mirrors the left one: it sits in column 2, and its 8-pixel
            // margin is on the left so it is spaced from the text.
            ContentPresenter innerRight = new ContentPresenter();
            grid.Children.Add(innerRight);
            innerRight.Name = "PART_InnerRightContent";
            nameScope.Register("PART_InnerRightContent", innerRight);
            innerRight.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
            innerRight.SetValue(Layoutable.MarginProperty, new Thickness(8.0, 0.0, 0.0, 0.0), BindingPriority.Template);
            innerRight.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            innerRight.Bind(ContentPresenter.ContentProperty, new TemplateBinding(TextBox.InnerRightContentProperty).ProvideValue());
            // The right content is hidden when InnerRightContent is null, so its Auto column then
            // takes no width.
            innerRight.Bind(Visual.IsVisibleProperty, new TemplateBinding(TextBox.InnerRightContentProperty)
            {
                Converter = ObjectConverters.IsNotNull
            }.ProvideValue());

            // The help text sits in the body panel under the border, so it shares the 8-pixel gap
            // rather than the header's 12.
            TextBlock helpText = new TextBlock();
            body.Children.Add(helpText);
            helpText.Name = "PART_HelpText";
            nameScope.Register("PART_HelpText", helpText);
            helpText.SetValue(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat, BindingPriority.Template);
            helpText.SetValue(TextBlock.FontSizeProperty, 12.0, BindingPriority.Template);
            helpText.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
            helpText.Bind(TextBlock.ForegroundProperty, helpText.GetResourceObservable("BrushGreyscale100"), BindingPriority.Template);
            // The help text is shown only when HelpText has content, so the body then holds just
            // the border.
            helpText.Bind(Visual.IsVisibleProperty, new TemplateBinding(TextField.HelpTextProperty)
            {
                Converter = StringConverters.IsNotNullOrEmpty
            }.ProvideValue());
            // The help text uses negative letter spacing and wraps onto further lines, unlike the
            // header, which stays on one line and is cut off with an ellipsis.
            helpText.SetValue(TextBlock.LetterSpacingProperty, -0.264, BindingPriority.Template);
            helpText.SetValue(TextBlock.LineHeightProperty, 16.0, BindingPriority.Template);
            helpText.Bind(TextBlock.TextProperty, new TemplateBinding(TextField.HelpTextProperty).ProvideValue());
            helpText.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

            // The caller receives the validation wrapper; all other elements are reachable only
            // through the tree or the name scope.
            return root;
        }
    }
}
