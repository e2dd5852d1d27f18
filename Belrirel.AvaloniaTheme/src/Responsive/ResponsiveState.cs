using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Media;
using System;

namespace Belrirel.AvaloniaTheme.Responsive;

public enum ResponsiveSize
{
    None,
    // The name 015's SimBrowserView reads for "not measured yet".
    Unknown = None,
    Small,
    Medium,
    Large,
}

/// <summary>
/// Flag values let several size classes be combined, for example Small and Large as 5.
/// </summary>
[Flags]
public enum ResponsiveSizeClassSetters
{
    None = 0,
    Small = 1 << 0, // 1
    Medium = 1 << 1, // 2
    Large = 1 << 2, // 4
    All = Small | Medium | Large // 7
}
