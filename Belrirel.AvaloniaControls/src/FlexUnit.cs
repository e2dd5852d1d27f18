namespace Belrirel.AvaloniaControls;

/// <summary>
/// Unit for flex grow values.
/// </summary>
public enum FlexUnit
{
    /// <summary>
    /// Value is in pixels (default behavior).
    /// </summary>
    Pixel,

    /// <summary>
    /// Value is a percentage (0-100) that gets applied after the first layout pass when we know the Host dimensions.
    /// </summary>
    Percent
}
