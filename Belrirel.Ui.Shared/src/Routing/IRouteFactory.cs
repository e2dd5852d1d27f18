/*
 * Matches a route either by RouteState or by endpoint string, and builds its view model and
 * untyped view from that state.
 */
using System.ComponentModel;

namespace Belrirel.Ui.Shared.Routing
{
    public interface IRouteFactory
    {
        bool Match(RouteState state);

        bool Match(string endpoint);

        INotifyPropertyChanged CreateViewModel(RouteState state);

        object CreateView(RouteState state);
    }
}
