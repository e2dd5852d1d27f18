using Avalonia.Controls;
using Avalonia.VisualTree;

namespace Belrirel.AvaloniaControls.Utilities;

public static class ControlExtensions
{
    /// <summary>
    /// Throws KeyNotFoundException when the key cannot be found from this control. It throws
    /// InvalidOperationException when the value is not a T, and that includes a resource stored as
    /// null, because null never matches the type pattern.
    /// </summary>
    public static T GetResource<T>(this Control control, string resourceName)
    {
        if (!control.TryGetResource(resourceName, out var resource))
        {
            throw new KeyNotFoundException($"Resource '{resourceName}' not found");
        }
        if (resource is not T typedResource)
        {
            throw new InvalidOperationException($"Resource '{resourceName}' is not of type '{typeof(T)}'");
        }
        return typedResource;
    }
}
