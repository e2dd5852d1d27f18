namespace Belrirel.AvaloniaControls;

/// <summary>
/// Represents a message containing the width and height of the viewport size.
/// </summary>
/// <param name="Width">
/// The width of the viewport.
/// </param>
/// <param name="Height">
/// The height of the viewport.
/// </param>
public record ViewportSizeMessage(double Width, double Height);
