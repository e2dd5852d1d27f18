/*
 * Builds the view model and view for one route by resolving them from the service provider, and
 * tells a router whether it serves a given endpoint or route state. Matching and creation are
 * independent of each other: the create methods ignore the state they are passed.
 */
using System.ComponentModel;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Shared.Routing;

public class IocRouteFactory<TViewModel, TView> : IRouteFactory
    where TViewModel : class, INotifyPropertyChanged
    where TView : class
{
    private readonly string _endpoint;
    private readonly Type _routeStateType;
    private readonly IServiceProvider _serviceProvider;

    public IocRouteFactory(
        string endpoint,
        IServiceProvider serviceProvider,
        Type routeStateType)
    {
        _endpoint = endpoint;
        _serviceProvider = serviceProvider;
        _routeStateType = routeStateType;
    }
    
    /// <summary>
    /// This compares exact runtime types, so a subclass of the registered state type does not
    /// match.
    /// </summary>
    public bool Match(RouteState state) => state.GetType() == _routeStateType;
    
    public bool Match(string endpoint)
        => endpoint.Equals(_endpoint, StringComparison.OrdinalIgnoreCase);
    
    public INotifyPropertyChanged CreateViewModel(RouteState state)
        => _serviceProvider.GetRequiredService<TViewModel>();
    
    public object CreateView(RouteState state)
        => _serviceProvider.GetRequiredService<TView>();
}
