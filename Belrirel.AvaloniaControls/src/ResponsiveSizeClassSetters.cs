namespace Belrirel.AvaloniaControls;

/// <summary>
/// Defines which responsive size class setters should be applied.
/// </summary>
[Flags]
public enum ResponsiveSizeClassSetters {
    /// <summary>
    /// Indicates that no responsive size class setters should be applied.
    /// </summary>
    None = 0,
    /// <summary>
    /// Sets a control to have a small styling class.
    /// </summary>
    Small = 1 << 0,
    /// <summary>
    /// Sets a control to have a medium styling class.
    /// </summary>
    Medium = 1 << 1,
    /// <summary>
    /// Sets a control to have a large styling class.
    /// </summary>
    Large = 1 << 2,
    /// <summary>
    /// Sets a control to have a styling class based on its size, such as small, medium and large.
    /// </summary>
    All = Small | Medium | Large,
}
