/*
 * Marks a property with a RouteIgnore setting that defaults to Always; one per property, not
 * inherited.
 */
namespace Belrirel.Ui.Shared.Routing.Serialization;

[AttributeUsage(
    AttributeTargets.Property,
    AllowMultiple = false,
    Inherited = false)]
public class RouteIgnoreAttribute : Attribute
{
    public RouteIgnore Ignore { get; }

    public RouteIgnoreAttribute(RouteIgnore ignore = RouteIgnore.Always)
    {
        Ignore = ignore;
    }
}
