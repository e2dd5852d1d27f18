/*
 * Pairs an endpoint with its route state; concrete route models derive from it.
 */
namespace Belrirel.Ui.Shared.Routing;

public abstract record RouteModel(string Endpoint, RouteState State);
