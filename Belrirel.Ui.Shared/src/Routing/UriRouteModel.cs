namespace Belrirel.Ui.Shared.Routing;

/// <summary>
/// Keeps the scheme, which Serialize needs alongside endpoint and state.
/// </summary>
public record UriRouteModel(
    string Scheme,
    string Endpoint,
    RouteState State) : RouteModel(Endpoint, State);
