/*
 * Turns a scheme, endpoint and RouteState into a route string and parses one back into a
 * RouteModel. It also registers factories and endpoint state types, and looks up factories by
 * RouteModel or endpoint.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belrirel.Ui.Shared.Routing
{
    public interface IRouteHandler
    {
        string HandlerId { get; }

        string Serialize(string scheme, string endpoint, RouteState state);

        RouteModel Deserialize(string route, bool useStrictValidation = true);

        void RegisterRouteFactory(IRouteFactory routeFactory);

        void RegisterEndpoint<TRouteState>(string endpoint) where TRouteState : RouteState;

        /// <summary>
        /// MaybeNullWhen(false) tells nullable analysis that routeFactory may be null whenever this
        /// returns false.
        /// </summary>
        bool TryGetFactory(RouteModel routeModel, [MaybeNullWhen(false)] out IRouteFactory routeFactory);

        bool TryGetFactory(string endpoint, [MaybeNullWhen(false)] out IRouteFactory routeFactory);
    }
}
