/*
 * Provides an Avalonia style collection whose contents come from its companion XAML markup.
 */
using Avalonia.Markup.Xaml;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.AvaloniaControls;

public partial class BelrirelTheme : Avalonia.Styling.Styles
{
    public BelrirelTheme()
    {
        // Without this load, the style collection has nothing in it.
        AvaloniaXamlLoader.Load(this);
    }
}
