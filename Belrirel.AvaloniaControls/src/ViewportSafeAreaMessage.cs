namespace Belrirel.AvaloniaControls;

/// <summary>
/// Represents a message containing the viewport's safe-area insets.
/// </summary>
/// <param name="SafeArea">
/// The inset on each edge that system UI covers.
/// </param>
public record ViewportSafeAreaMessage(Thickness SafeArea);
