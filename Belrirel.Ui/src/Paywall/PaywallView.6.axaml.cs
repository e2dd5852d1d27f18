/*
 * Builds in code, not XAML, the controls for one paywall feature slide: a title that shrinks to
 * fit and a wrapping description, stacked vertically. Both texts bind to the slide's Title and
 * Description through the inherited data context, and their foreground brushes come from
 * application resources.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    private static Control BuildFeatureSlide()
    {
        var panel = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Top,
            Spacing = 16.0
        };

        var viewbox = new Viewbox
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Stretch = Stretch.Uniform,
            StretchDirection = StretchDirection.DownOnly
        };
        panel.Children.Add(viewbox);

        var title = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Left
        };
        viewbox.Child = title;
        title.Classes.Add("h1");
        SetForeground(title, "BrushGreyscale050");
        // The binding has no source, so it resolves against whatever data context the panel
        // inherits.
        title.Bind(TextBlock.TextProperty, new Binding(nameof(PaywallFeatureSlide.Title)));

        var description = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Left
        };
        panel.Children.Add(description);
        description.Classes.Add("body-small");
        SetForeground(description, "BrushGreyscale100");
        description.Bind(TextBlock.TextProperty, new Binding(nameof(PaywallFeatureSlide.Description)));
        // Unlike the title, the description wraps rather than scaling.
        description.TextWrapping = TextWrapping.Wrap;

        return panel;
    }

    private static IDataTemplate BuildPaywallTemplate() =>
        new FuncDataTemplate<PaywallViewModel>((_, _) => (Control?)Build_33());

    private static void SetForeground(TextBlock textBlock, string resourceKey)
    {
        // With no running application, a missing key or a non-brush resource, the foreground is
        // left unchanged.
        if (Application.Current is { } application &&
            application.TryFindResource(resourceKey, out var resource) &&
            resource is IBrush brush)
        {
            textBlock.Foreground = brush;
        }
    }
}
