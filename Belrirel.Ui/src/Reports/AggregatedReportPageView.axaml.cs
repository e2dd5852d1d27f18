/*
 * Registers the page's report toaster with the notification router while the page is in the visual
 * tree, and unregisters it on detach.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using CommunityToolkit.Mvvm.DependencyInjection;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Reports;

/// <summary>Aggregated reports page that registers its toaster with the notification router while attached.</summary>
public partial class AggregatedReportPageView : UserControl
{
    private NotificationRouter? _notificationRouter;

    public AggregatedReportPageView()
    {
        InitializeComponent();
    }

    /// <inheritdoc />
    protected override void OnAttachedToVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
    {
        base.OnAttachedToVisualTree(e);

        // Resolved on first attach and cached; if the container returns null, the next attach
        // tries again.
        _notificationRouter ??= Ioc.Default.GetService<NotificationRouter>();
        _notificationRouter?.RegisterToaster(reportToaster, PresentationScope.GetScope(this));
    }

    /// <inheritdoc />
    protected override void OnDetachedFromVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
    {
        // Undoes the attach-time registration before base detach handling runs.
        _notificationRouter?.UnregisterToaster(reportToaster);
        base.OnDetachedFromVisualTree(e);
    }
}
