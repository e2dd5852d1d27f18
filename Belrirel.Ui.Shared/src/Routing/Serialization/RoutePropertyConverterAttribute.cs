/*
 * Names the converter type for one property; the type is stored as given and is not checked here.
 */
namespace Belrirel.Ui.Shared.Routing.Serialization;

[AttributeUsage(
    AttributeTargets.Property,
    AllowMultiple = false,
    Inherited = false)]
public class RoutePropertyConverterAttribute : Attribute
{
    public Type ConverterType { get; }

    public RoutePropertyConverterAttribute(Type converterType)
    {
        ConverterType = converterType;
    }
}
