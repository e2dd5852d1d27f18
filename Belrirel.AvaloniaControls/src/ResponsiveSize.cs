namespace Belrirel.AvaloniaControls;

/// <summary>
/// Describes the responsive size of a control.
/// </summary>
public enum ResponsiveSize {
    /// <summary>
    /// Indicates that a control is small, usually because the window that it is in has a smaller resolution.
    /// </summary>
    /// <remarks>
    /// Most desktop resolutions will not be considered "small" size by this library, unless the window has a width of less than 950.
    /// </remarks>
    Small = 0,

    /// <summary>
    /// Indicates that a control is medium, usually because the window that it is in has a resolution size between 950 and 1300 wide.
    /// </summary>
    /// <remarks>
    /// This will include 720p resolutions (1280 by 720), as well as auditing window sizes between 950 ~ 1300 wide.
    /// </remarks>
    Medium = 1,

    /// <summary>
    /// Indicates that a control is large, usually because the window that it is in has resolution size of 1300 wide or more.
    /// </summary>
    /// <remarks>
    /// This will include the vast majority of desktop resolutions, from 1080p up to 4k.
    /// </remarks>
    Large = 2,
}
