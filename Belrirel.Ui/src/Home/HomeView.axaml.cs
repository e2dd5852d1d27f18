/*
 * Hooks the home screen's toaster into the shared notification router while the view is in the
 * visual tree, registering on attach and unregistering on detach.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Logging;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.AvaloniaTheme.Responsive;
using Belrirel.Ui.Features.Main;
using Belrirel.Ui.Features.HomeWidgets;

namespace Belrirel.Ui.Features.Home;

public partial class HomeView : UserControl
{
    NotificationRouter? _notificationRouter;
    
    public HomeView()
    {
        InitializeComponent();
    }

    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
    {
        // Resolved on first attach only and reused afterwards; GetRequiredService throws if no
        // router is registered.
        _notificationRouter ??= Ioc.Default.GetRequiredService<NotificationRouter>();
        _notificationRouter?.RegisterToaster(homeToaster, PresentationScope.GetScope(this));
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        // Does nothing if the view was never attached.
        _notificationRouter?.UnregisterToaster(homeToaster);
    }
}
