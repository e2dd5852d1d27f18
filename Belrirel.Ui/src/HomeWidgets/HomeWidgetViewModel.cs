using CommunityToolkit.Mvvm.ComponentModel;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.HomeWidgets;

/// <summary>
/// Defines common behavior, metadata, and lifecycle for all dashboard widgets.
/// Widgets may implement custom initialization and tick logic when needed.
/// </summary>
public abstract partial class HomeWidgetViewModel : ViewModelBase
{
    /// <summary>
    /// The toolkit generates an IsInitialized property that raises change notifications. Nothing
    /// here sets it, so it stays false unless something else assigns it.
    /// </summary>
    [ObservableProperty]
    private bool _isInitialized;

    /// <summary>
    /// Called once when the widget is being created.
    /// Override to load configuration or initial data.
    /// </summary>
    public virtual Task InitializeAsync() => Task.CompletedTask;

    /// <summary>
    /// Called each dashboard refresh cycle.
    /// Default implementation does nothing.
    /// </summary>
    public virtual void Tick() { }
}
