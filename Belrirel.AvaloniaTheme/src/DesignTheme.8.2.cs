/*
 * Defines a Styles collection whose contents come from the XAML markup paired with this partial
 * class, loaded when an instance is constructed.
 */
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Belrirel.AvaloniaTheme.Countries.Colours;
using Belrirel.AvaloniaTheme.Controls.Buttons;
using Belrirel.AvaloniaTheme.Controls.Footers;
using Belrirel.AvaloniaTheme.Controls.LoadingIndicators;
using Belrirel.AvaloniaTheme.Controls.LoadingIndicators.Triangles;
using Belrirel.AvaloniaTheme.Controls.RawButton;
using Belrirel.AvaloniaTheme.Controls.Sidebars;
using Belrirel.AvaloniaTheme.Controls.Startpages;
using Belrirel.AvaloniaTheme.Controls.Tabs;
using Belrirel.AvaloniaTheme.Controls.Tiles;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    /// <summary>
    /// Each new instance fills itself, so callers need no separate load step before using it.
    /// </summary>
    public DesignTheme()
    {
        // Populates this existing instance from its XAML instead of creating a new object; without
        // this call the collection would stay empty.
        AvaloniaXamlLoader.Load(this);
    }
}
