/*
 * Builds in code the control theme for Toast. It sets base font and foreground setters, adds a
 * template produced by BuildToastTemplate, and adds six nested styles that color the template's
 * named border according to a class on the toast. The template and the icon, action and dismiss
 * helpers bind their parts to the toast's properties through TemplateBindings. The helpers run
 * once per layout, so the compact and full layouts each get their own part instances.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Avalonia.Styling.Styles
{
    /// <summary>
    /// The template registers the border under this name and CreateToastVariant selects it by the
    /// same name, so renaming it in only one place would leave every toast uncolored.
    /// </summary>
    private const string ToastBorderName = "PART_ToastBorder";

    /// <summary>
    /// Setters on the theme apply to every Toast, and the child styles add background and border
    /// brushes per class. For example, a toast carrying the class "danger" gets BrushError700 as
    /// background and BrushError500 as border. Brushes are dynamic resources, so a change of
    /// resource dictionary recolors toasts already shown.
    /// </summary>
    internal static ControlTheme CreateToastTheme()
    {
        var theme = new ControlTheme(typeof(Toast));

        theme.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, 14d));
        theme.Setters.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.SemiBold));
        theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")));
        // FuncControlTemplate calls BuildToastTemplate each time the template is applied, so every
        // toast gets its own control tree.
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Toast>(BuildToastTemplate)));

        theme.Children.Add(CreateToastVariant("neutral", "BrushGreyscale700", "BrushGreyscale600"));
        theme.Children.Add(CreateToastVariant("info", "BrushInfo700", "BrushInfo600"));
        theme.Children.Add(CreateToastVariant("success", "BrushSuccess700", "BrushSuccess600"));
        theme.Children.Add(CreateToastVariant("warning", "BrushWarning700", "BrushWarning600"));
        theme.Children.Add(CreateToastVariant("danger", "BrushError700", "BrushError500"));
        theme.Children.Add(CreateToastVariant("brand-event", "BrushPurple700", "BrushPurple500"));

        return theme;
    }

    /// <summary>
    /// A bordered card holding two layouts that share one panel: the compact row (icon, message,
    /// action, dismiss) for a toast without a title, and a header with title and message over the
    /// action for one with a title.
    /// </summary>
    internal static Control BuildToastTemplate(Toast owner, INameScope scope)
    {
        var border = new Border { Name = ToastBorderName };
        // Registering the border in the template's name scope lets template part lookups by name
        // find it, alongside the Name selector used by the variant styles.
        scope.Register(ToastBorderName, border);
        // Values here are set at Template priority, as property values written inside a XAML
        // template would be.
        border.SetValue(Decorator.PaddingProperty, new Thickness(16), BindingPriority.Template);
        border.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
        border.SetValue(Border.BorderThicknessProperty, new Thickness(2), BindingPriority.Template);
        // Two layered shadows are parsed from one string, separated by the comma.
        border.SetValue(Border.BoxShadowProperty, BoxShadows.Parse("0 22 48 0 #33000000, 0 6 16 0 #52000000"), BindingPriority.Template);
        border.SetValue(Border.CornerRadiusProperty, new CornerRadius(16), BindingPriority.Template);
        // Opacity follows the toast's StackOpacity, so the toaster fades a toast without touching
        // the control's own Opacity.
        border.Bind(Visual.OpacityProperty, new TemplateBinding(Toast.StackOpacityProperty).ProvideValue());
        // The toast's ZIndex is mirrored onto the border.
        border.Bind(Visual.ZIndexProperty, new TemplateBinding(Visual.ZIndexProperty).ProvideValue());

        var panel = new Panel();
        border.Child = panel;

        // Exactly one of the two layouts shows: the compact one when Title is null or empty, the
        // full one otherwise.
        var compactLayout = new ToastLayoutPanel();
        panel.Children.Add(compactLayout);
        compactLayout.Bind(Visual.IsVisibleProperty, new TemplateBinding(Toast.TitleProperty) { Converter = StringConverters.IsNullOrEmpty }.ProvideValue());

        // A control can have only one visual parent, so each layout builds its own icon, action
        // and dismiss button rather than sharing them.
        compactLayout.Children.Add(CreateToastIcon());

        var compactMessage = new TextBlock();
        compactLayout.Children.Add(compactMessage);
        compactMessage.Bind(TextBlock.TextProperty, new TemplateBinding(Toast.MessageProperty).ProvideValue());
        compactMessage.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

        compactLayout.Children.Add(CreateToastAction());
        compactLayout.Children.Add(CreateToastDismiss());

        var fullLayout = new StackPanel();
        panel.Children.Add(fullLayout);
        fullLayout.Bind(Visual.IsVisibleProperty, new TemplateBinding(Toast.TitleProperty) { Converter = StringConverters.IsNotNullOrEmpty }.ProvideValue());
        fullLayout.SetValue(StackPanel.SpacingProperty, 8d, BindingPriority.Template);

        // Columns are icon, a fixed 12 px gap, the texts taking the remaining width, and dismiss.
        var header = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,12,*,Auto") };
        fullLayout.Children.Add(header);

        // Top alignment plus a 2 px top margin keeps the icon level with the first title line.
        var fullIcon = CreateToastIcon();
        header.Children.Add(fullIcon);
        fullIcon.SetValue(Layoutable.MarginProperty, new Thickness(0, 2, 0, 0), BindingPriority.Template);
        fullIcon.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);

        var texts = new StackPanel();
        header.Children.Add(texts);
        // Column 2 is the star column; column 1 is left empty as the fixed gap.
        texts.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
        texts.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);

        var title = new TextBlock();
        texts.Children.Add(title);
        title.SetValue(TextBlock.FontSizeProperty, 16d, BindingPriority.Template);
        title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
        title.Bind(TextBlock.TextProperty, new TemplateBinding(Toast.TitleProperty).ProvideValue());
        title.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

        var message = new TextBlock();
        texts.Children.Add(message);
        message.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
        message.SetValue(TextBlock.FontWeightProperty, FontWeight.Medium, BindingPriority.Template);
        // The message is dimmed to 0.8 so it reads as secondary to the title above it.
        message.SetValue(Visual.OpacityProperty, 0.8, BindingPriority.Template);
        message.Bind(TextBlock.TextProperty, new TemplateBinding(Toast.MessageProperty).ProvideValue());
        message.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

        var fullDismiss = CreateToastDismiss();
        header.Children.Add(fullDismiss);
        // Column 3 is the Auto column at the right edge.
        fullDismiss.SetValue(Grid.ColumnProperty, 3, BindingPriority.Template);
        fullDismiss.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);

        // In the full layout the action sits below the header, at the right edge.
        var fullAction = CreateToastAction();
        fullLayout.Children.Add(fullAction);
        fullAction.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);

        return border;
    }

    /// <summary>
    /// The Svg control gets the assembly's avares root as its base URI, and the Path bound from
    /// IconPath is resolved against it. The icon is fixed at 20 by 20 whatever the source size.
    /// </summary>
    private static Control CreateToastIcon()
    {
        var icon = new Avalonia.Svg.Skia.Svg(new Uri("avares://Belrirel.AvaloniaControls/"));
        icon.SetValue(Layoutable.WidthProperty, 20d, BindingPriority.Template);
        icon.SetValue(Layoutable.HeightProperty, 20d, BindingPriority.Template);
        icon.Bind(Avalonia.Svg.Skia.Svg.PathProperty, new TemplateBinding(Toast.IconPathProperty).ProvideValue());
        return icon;
    }

    /// <summary>
    /// Zero minimum size and padding let the button shrink to its underlined text, so it reads as
    /// a link.
    /// </summary>
    private static ClearButton CreateToastAction()
    {
        var action = new ClearButton();
        action.SetValue(Layoutable.MinWidthProperty, 0d, BindingPriority.Template);
        action.SetValue(Layoutable.MinHeightProperty, 0d, BindingPriority.Template);
        action.SetValue(TemplatedControl.PaddingProperty, new Thickness(0), BindingPriority.Template);
        action.Bind(Button.CommandProperty, new TemplateBinding(Toast.ActionCommandProperty).ProvideValue());
        // Visibility follows HasAction alone, independent of whether ActionText holds any text.
        action.Bind(Visual.IsVisibleProperty, new TemplateBinding(Toast.HasActionProperty).ProvideValue());

        var text = new TextBlock();
        action.Content = text;
        text.Bind(TextBlock.TextProperty, new TemplateBinding(Toast.ActionTextProperty).ProvideValue());
        text.SetValue(TextBlock.TextDecorationsProperty, TextDecorations.Underline, BindingPriority.Template);
        return action;
    }

    /// <summary>
    /// Adds the class "s" as it stands. Clicking runs DismissCommand, and the button is hidden when
    /// CanDismiss is false.
    /// </summary>
    private static CloseButton CreateToastDismiss()
    {
        var dismiss = new CloseButton();
        dismiss.Classes.Add("s");
        dismiss.Bind(Button.CommandProperty, new TemplateBinding(Toast.DismissCommandProperty).ProvideValue());
        dismiss.Bind(Visual.IsVisibleProperty, new TemplateBinding(Toast.CanDismissProperty).ProvideValue());
        return dismiss;
    }

    /// <summary>
    /// The selector starts at the toast styled by the enclosing theme (Nesting), requires the given
    /// class on it, then steps into its template to the Border named PART_ToastBorder. For example,
    /// className "success" matches a toast with that class and gives its border BrushSuccess700 as
    /// background and BrushSuccess600 as border brush.
    /// </summary>
    private static Style CreateToastVariant(string className, string backgroundKey, string borderBrushKey)
    {
        var style = new Style(x => x.Nesting().Class(className).Template().OfType<Border>().Name(ToastBorderName));
        style.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension(backgroundKey)));
        style.Setters.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension(borderBrushKey)));
        return style;
    }
}
