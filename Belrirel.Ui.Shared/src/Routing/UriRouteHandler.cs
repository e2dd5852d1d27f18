/*
 * Maps URI routes to route states and back, and picks the factory that builds the page for a
 * route. A subclass registers a RouteTypeInfo for each state type and maps endpoints to state
 * types; Serialize and Deserialize look these up by state type. Factories are searched in
 * registration order, and the first match wins.
 */
using System.Diagnostics.CodeAnalysis;
using Belrirel.Ui.Shared.Routing.Serialization;
using Belrirel.Ui.Shared.Routing.Serialization.Metadata;

namespace Belrirel.Ui.Shared.Routing;

public abstract class UriRouteHandler : IRouteHandler
{
    private readonly List<IRouteFactory> _routeFactories = new();
    private readonly Dictionary<string, Type> _stateMap = new(StringComparer.OrdinalIgnoreCase);
    
    /// <summary>
    /// Keyed by state type and indexed directly, so a state type with no registered RouteTypeInfo
    /// makes Serialize or Deserialize throw KeyNotFoundException.
    /// </summary>
    protected readonly Dictionary<Type, RouteTypeInfo> _typeInfos = new();

    public virtual string HandlerId => GetType().Name;
    
    public virtual void RegisterRouteFactory(IRouteFactory routeFactory)
    {
        _routeFactories.Add(routeFactory);
    }

    public virtual void RegisterEndpoint<TRouteState>(string endpoint)
        where TRouteState : RouteState
    {
        // Throws on a repeated endpoint, and lookups here are case-insensitive, like factory
        // endpoint matching.
        _stateMap.Add(endpoint, typeof(TRouteState));
    }

    public virtual string Serialize(
        string scheme,
        string endpoint,
        RouteState state)
    {
        var typeInfo = _typeInfos[state.GetType()];
        
        return UriRouteSerializer.Serialize(
            scheme, endpoint, state, typeInfo);
    }

    public virtual RouteModel? Deserialize(
        string route,
        bool useStrictValidation = true)
    {
        // Returns null rather than throwing when the route is not an absolute URI or its host has
        // no registered endpoint.
        if (!Uri.TryCreate(route, UriKind.Absolute, out var uri))
        {
            return null;
        }

        var endpoint = uri.Host;

        if (!_stateMap.TryGetValue(endpoint, out var routeStateType))
        {
            return null;
        }

        var typeInfo = _typeInfos[routeStateType];
        
        var routeState = UriRouteSerializer.Deserialize(
            route, typeInfo, useStrictValidation);

        return new UriRouteModel(uri.Scheme, endpoint, routeState);
    }
    
    /// <summary>
    /// Both the endpoint and the state type must match; the string overload below checks only the
    /// endpoint.
    /// </summary>
    public virtual bool TryGetFactory(
        RouteModel routeModel,
        [MaybeNullWhen(false)] out IRouteFactory routeFactory)
    {
        routeFactory = _routeFactories
            .FirstOrDefault(x =>
                x.Match(routeModel.Endpoint) &&
                x.Match(routeModel.State));
        
        return routeFactory != null;
    }

    public virtual bool TryGetFactory(
        string endpoint,
        [MaybeNullWhen(false)] out IRouteFactory routeFactory)
    {
        routeFactory = _routeFactories
            .FirstOrDefault(x => x.Match(endpoint));

        return routeFactory != null;
    }

    /// <summary>
    /// Add throws if this route type is already registered.
    /// </summary>
    protected void RegisterRouteTypeInfo(RouteTypeInfo routeTypeInfo)
    {
        _typeInfos.Add(routeTypeInfo.RouteType, routeTypeInfo);
    }
    
    public virtual bool TryHandleAction(string route)
        => false;
}
