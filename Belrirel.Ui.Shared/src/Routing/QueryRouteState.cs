/*
 * Route state that carries raw query parameters as string pairs. The parameterless constructor
 * starts with an empty dictionary, and a passed dictionary is kept by reference.
 */
namespace Belrirel.Ui.Shared.Routing;

public sealed class QueryRouteState : RouteState
{
    public Dictionary<string, string> QueryParameters { get; }

    public QueryRouteState()
        : this(new Dictionary<string, string>())
    {
    }
    
    public QueryRouteState(Dictionary<string, string> queryParameters)
    {
        QueryParameters = queryParameters;
    }
}
