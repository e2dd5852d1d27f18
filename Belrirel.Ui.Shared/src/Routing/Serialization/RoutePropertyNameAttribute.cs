/*
 * Gives one property an alternative name, stored as given; one per property, not inherited.
 */
namespace Belrirel.Ui.Shared.Routing.Serialization;

[AttributeUsage(
    AttributeTargets.Property,
    AllowMultiple = false, 
    Inherited = false)]
public class RoutePropertyNameAttribute : Attribute
{
    public string Name { get; }

    public RoutePropertyNameAttribute(string name)
    {
        Name = name;
    }
}
