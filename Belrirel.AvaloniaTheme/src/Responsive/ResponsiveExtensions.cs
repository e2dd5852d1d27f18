using Avalonia;
using Avalonia.Layout;
using Avalonia.Media;

namespace Belrirel.AvaloniaTheme.Responsive;

// The typed forms of OnSizeExtension that the XAML writes as {responsive:ResponsiveDouble …} and so on.
public sealed class ResponsiveDoubleExtension : OnSizeExtension<double?>;

public sealed class ResponsiveIntExtension : OnSizeExtension<int?>;

public sealed class ResponsiveStringExtension : OnSizeExtension<string>;

public sealed class ResponsiveThicknessExtension : OnSizeExtension<Thickness?>;

public sealed class ResponsiveBrushExtension : OnSizeExtension<IBrush>;

public sealed class ResponsiveHorizontalAlignmentExtension : OnSizeExtension<HorizontalAlignment?>;

public sealed class ResponsiveVerticalAlignmentExtension : OnSizeExtension<VerticalAlignment?>;

public sealed class ResponsiveOrientationExtension : OnSizeExtension<Orientation?>;

public sealed class ResponsiveCornerRadiusExtension : OnSizeExtension<CornerRadius?>;
