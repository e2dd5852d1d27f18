namespace Belrirel.Navigation.Routing;

/// <summary>
/// Marks the class the page route generator reads: it collects every [PageRoute] view model and
/// writes PresentationFactory.RegisterRouteViewFactories and RouteStateSerializers from them.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class GeneratePageRoutesAttribute : Attribute;
