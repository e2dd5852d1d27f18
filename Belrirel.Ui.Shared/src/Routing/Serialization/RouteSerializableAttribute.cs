/*
 * Marker with no data, allowed once on a class and not inherited.
 */
namespace Belrirel.Ui.Shared.Routing.Serialization;

[AttributeUsage(
    AttributeTargets.Class,
    AllowMultiple = false,
    Inherited = false)]
public class RouteSerializableAttribute : Attribute
{
}
