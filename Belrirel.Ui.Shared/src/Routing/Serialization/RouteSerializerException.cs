/*
 * Sealed exception for route serialization errors; its constructors pass the message and inner
 * exception straight to Exception.
 */
namespace Belrirel.Ui.Shared.Routing.Serialization;

public sealed class RouteSerializerException : Exception
{
    public RouteSerializerException()
    {
    }

    public RouteSerializerException(
        string message)
        : base(message)
    {
    }
    
    public RouteSerializerException(
        string message,
        Exception inner)
        : base(message, inner)
    {
    }
}
